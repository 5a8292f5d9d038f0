/*
 * Holds two enums: one picks the X or Y axis, the other an anchor for scaling up.
 */
namespace TorleLor.Editor.Pathfinding
{
    public enum ScaleDimension
    {
        X = 0,
        Y = 1
    }

    public enum ScaleUpPosition
    {
        Center = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        BottomLeft = 4
    }
}
