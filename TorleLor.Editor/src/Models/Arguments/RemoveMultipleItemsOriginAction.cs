/*
 * Lists the reasons several items are removed at once; Unknown is zero, the default.
 */
namespace TorleLor.Editor.Models.Arguments
{
    public enum RemoveMultipleItemsOriginAction
    {
        Unknown = 0,
        MultiSelection = 1,
        Clear = 2,
        Undo = 3,
        Cut = 4,
        Erase = 5
    }
}
