/*
 * Wraps a two-dimensional int array and exposes that same array instance, not a copy.
 */
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;

namespace TorleLor.Editor.Pathfinding
{
    public class SearchGrid
    {
        public int[,] Data { get; }

        public SearchGrid(int[,] data)
        {
            Data = data;
        }

    }
}
