/*
 * Chooses between an unscaled grid search, the zero default, and a downscaled one.
 */
namespace TorleLor.Editor.Pathfinding
{
    public enum GridSearchMode
    {
        Unscaled = 0,
        DownScaled = 1
    }
}
