/*
 * Lets the A* search also step diagonally, and estimates the remaining cost with straight-line
 * Euclidean distance. The eight offsets are built once per type and shared by every instance.
 */
using System.Runtime.InteropServices;

namespace TorleLor.Editor.Pathfinding;

public class AStar8D : AStar
{
    private static readonly List<Offset2D> _NeighbourOffsets = GenerateNeighbourOffsets();

    public AStar8D(PathFindingParameter parameter)
        : base(parameter)
    {
    }

    protected override double CalculateMovementCostValue(Coordinate2D source, Coordinate2D destination)
    {
        // For example, (1,1) to (4,5) gives sqrt(9 + 16) = 5.
        return source.EuclideanDistance(destination);
    }
    protected override List<Offset2D> GetNeighbourCellOffsets()
    {
        return _NeighbourOffsets;
    }

    /// <summary>
    /// Lists the four orthogonal offsets first and then the four diagonals, and neighbours are
    /// scanned in that order.
    /// </summary>
    private static List<Offset2D> GenerateNeighbourOffsets()
    {
        // Initialize the array with 8 unique offsets
        var count = 8;
        var coordinates = new List<Offset2D>(count);
        CollectionsMarshal.SetCount(coordinates, count);
        var span = CollectionsMarshal.AsSpan(coordinates);

        var index = 0;
        // Direct neighbors
        span[index] = new Offset2D(-1, 0); index++;
        span[index] = new Offset2D(0, -1); index++;
        span[index] = new Offset2D(0, 1); index++;
        span[index] = new Offset2D(1, 0); index++;
        // Diagonal
        span[index] = new Offset2D(-1, 1); index++;
        span[index] = new Offset2D(-1, -1); index++;
        span[index] = new Offset2D(1, -1); index++;
        span[index] = new Offset2D(1, 1);

        return coordinates;
    }
}
