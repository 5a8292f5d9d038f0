/*
 * Marks whether a page action adds a page or removes one.
 */
namespace TorleLor.Editor.Enums;

public enum PageActionType
{
    Add, Remove
}
