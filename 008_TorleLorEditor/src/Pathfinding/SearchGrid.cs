using OneOf;
using OneOf.Types;
using PrinoMex_Common.ReturnValues;
using static PrinoMex_Common.ReturnValues.ErrorPool;
using static PrinoMex_Common.ReturnValues.ErrorPool.LookupReference;

namespace TorleLor.Editor.Pathfinding
{
    public class SearchGrid
    {
        /// <summary>
        /// The grid array is stored as given, not copied, so changes made by the caller show
        /// through.
        /// </summary>
        public int[,] Data { get; }

        public SearchGrid(int[,] data)
        {
            Data = data;
        }

    }
}
