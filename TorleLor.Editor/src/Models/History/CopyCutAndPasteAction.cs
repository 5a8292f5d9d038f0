/*
 * Distinguishes copy from cut; Copy is zero and so the default.
 */
namespace TorleLor.Editor.Models.History
{
    public enum CopyCutAndPasteAction
    {
        Copy = 0,
        Cut = 1,
    }
}
