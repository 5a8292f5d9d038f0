/*
 * A grid position; in the search, X is the row index and Y the column index.
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding;

[DebuggerDisplay("({X}, {Y})")]
public class Coordinate2D : XY
{
    public Coordinate2D(int X, int Y)
        : base(X, Y)
    {
    }
}
