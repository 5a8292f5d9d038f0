/*
 * Width and height, stored as the X and Y of the shared base type.
 */
namespace TorleLor.Editor.Pathfinding;

public class Dimension2D : XY
{
    public Dimension2D(int width, int height)
        : base(width, height)
    {
    }
}
