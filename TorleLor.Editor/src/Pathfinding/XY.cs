/*
 * Holds a mutable integer X/Y pair that tuple syntax can deconstruct as (x, y).
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding
{
    [DebuggerDisplay("({X}, {Y})")]
    public class XY
    {
        public XY(int x, int y) => (X, Y) = (x, y);
        public int X { get; set; }
        public int Y { get; set; }

        public void Deconstruct(out int x, out int y) => (x, y) = (X, Y);

    }
}
