/*
 * A relative row and column step added to a coordinate to reach a neighbour.
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding;

[DebuggerDisplay("({X}, {Y})")]
public class Offset2D : XY
{
    public Offset2D(int X, int Y)
        : base(X, Y)
    {
    }
}
