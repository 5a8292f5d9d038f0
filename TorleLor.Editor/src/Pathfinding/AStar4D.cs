/*
 * Restricts the A* search to moves along rows and columns, and estimates the remaining cost with
 * Manhattan distance. The offset list is built once per type, and the same instance is handed to
 * every search.
 */
using System.Runtime.InteropServices;

namespace TorleLor.Editor.Pathfinding;

public class AStar4D : AStar
{
    private static readonly List<Offset2D> _NeighbourOffsets = GenerateNeighbourOffsets();

    public AStar4D(PathFindingParameter parameter)
        : base(parameter)
    {
    }

    protected override double CalculateMovementCostValue(Coordinate2D source, Coordinate2D destination)
    {
        // Sum of the row and column differences, e.g. (1,1) to (4,5) gives 3 + 4 = 7.
        return source.ManhattanDistance(destination);
    }

    protected override List<Offset2D> GetNeighbourCellOffsets()
    {
        return _NeighbourOffsets;
    }

    private static List<Offset2D> GenerateNeighbourOffsets()
    {
        // Initialize the array with 4 unique offsets
        var count = 4;
        var coordinates = new List<Offset2D>(count);
        CollectionsMarshal.SetCount(coordinates, count);
        var span = CollectionsMarshal.AsSpan(coordinates);

        var index = 0;
        // Direct neighbors
        span[index] = new Offset2D(-1, 0); index++;
        span[index] = new Offset2D(0, -1); index++;
        span[index] = new Offset2D(0, 1); index++;
        // The neighbours are scanned in the order these four offsets are listed.
        span[index] = new Offset2D(1, 0);

        return coordinates;
    }
}
