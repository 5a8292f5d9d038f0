/*
 * Runs an A* search over an integer grid where a cell value of 1 is free and any other value is
 * blocked, and leaves the neighbour offsets and the distance estimate to subclasses. Search checks
 * the endpoints, resets every cell record, seeds the sorted open set with the source, then keeps
 * taking the lowest-estimate entry, closing it and scoring its in-range neighbours. Each cell
 * record holds the cost so far, the estimate and the predecessor, and the path is rebuilt by
 * following predecessors back from the destination. The open set, closed flags and cell records
 * are per-instance state that all the private methods share.
 */
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorleLor.Editor.Pathfinding;

/// <summary>
/// A coordinate's X is the row index (grid dimension 0) and its Y is the column index, as
/// IsInValidRange and every array access show.
/// </summary>
public abstract class AStar : IPathFindingAlgorithm
{
    /// <summary>
    /// Sorted by estimate, then X, then Y, so Min is the next cell to expand. One cell can appear
    /// several times under different estimates, because an improved entry is added without removing
    /// the older one.
    /// </summary>
    private readonly SortedSet<OpenListItem> _OpenList;

    /// <summary>
    /// One record per grid cell, reset by InitialiseCells at the start of each search.
    /// </summary>
    private readonly Cell[,] _CellDetails;
    /// <summary>
    /// Set once a cell has been taken from the open set, after which CanIgnoreAsSuccessor skips it.
    /// </summary>
    private readonly bool[,] _ClosedList;

    private readonly int _Columns;
    private readonly int _Rows;
    private readonly int[,] _Grid;

    private readonly Coordinate2D _SourceNode;
    private readonly Coordinate2D _DestinationNode;

    protected AStar(PathFindingParameter parameter)
    {
        _Grid = parameter.Grid.Data;
        _SourceNode = parameter.SourceNode;
        _DestinationNode = parameter.DestinationNode;
        _Rows = _Grid.GetLength(0);
        _Columns = _Grid.GetLength(1);
        _CellDetails = new Cell[_Rows, _Columns];
        _ClosedList = new bool[_Rows, _Columns];
        _OpenList = new SortedSet<OpenListItem>(CreateOpenListItemComparer());
    }

    public SearchResult Search()
    {
        var source = _SourceNode;
        var destination = _DestinationNode;

        // Range is checked first because IsUnblocked indexes the grid directly and would throw for
        // an out-of-range coordinate.
        if (!IsInValidRange(source) || !IsInValidRange(destination))
            return new ErrorData("Source or destination is invalid").AsError();

        if (!IsUnblocked(source) || !IsUnblocked(destination))
            return new ErrorData("Source or the destination is blocked").AsError();

        // Equal endpoints are rejected rather than returning a one-cell path.
        if (source.IsEqualTo(destination))
            return new ErrorData("Source is destination").AsError();

        // Cells must be reset before the source is seeded, or InitialiseCells would overwrite the
        // source's self-link.
        InitialiseCells();
        InitialiseStartingNode();

        var found = SearchDestination();
        if (found)
        {
            var result = GetResultingPath();
            return result.AsSuccess();
        }
        else
        {
            return new ErrorData("Did not find any path").AsError();
        }
    }

    /// <summary>
    /// Expands cells in ascending estimate order. Returns true as soon as a neighbour of the
    /// expanded cell is the destination, and false once the open set runs empty.
    /// </summary>
    private bool SearchDestination()
    {
        var openList = _OpenList;
        var closedItems = _ClosedList;
        var destinationReached = false;

        while (openList.Count > 0)
        {
            var lastItem = openList.Min;
            openList.Remove(lastItem);
            var current = lastItem.Coordinate;

            // Closing the cell before scanning means that later neighbour scans skip it.
            closedItems.SetClosed(current);
            var result = CheckNeighboursForDestination(current);

            if (result)
            {
                return true;
            }
        }

        return destinationReached;
    }



    /// <summary>
    /// The destination is recognised as soon as it shows up as a neighbour, before any closed or
    /// blocked check runs on it. Search has already made sure it is unblocked.
    /// </summary>
    private bool CheckNeighboursForDestination(Coordinate2D current)
    {
        var neighbours = GetNeighbours(current);
        foreach (var coordinate in neighbours)
        {
            if (!IsInValidRange(coordinate))
                continue; // ignore this coordinate

            // Found destination --> build path
            if (IsDestination(coordinate))
                return FoundDestination(current);

            if (CanIgnoreAsSuccessor(coordinate))
                continue; // Continue with next neighbor

            CalculateMovementCosts(current, coordinate);
        }

        return false; // Destination not found in this run
    }

    /// <summary>
    /// Records the expanding cell as the destination's predecessor with zero costs, which is all
    /// GetResultingPath reads.
    /// </summary>
    private bool FoundDestination(Coordinate2D predecessor)
    {
        _CellDetails.SetPredecessorAndCost(_DestinationNode, predecessor);
        return true;
    }

    private bool CanIgnoreAsSuccessor(Coordinate2D coordinate)
    {
        if (IsClosed(coordinate))
            return true;

        if (!IsUnblocked(coordinate))
            return true;

        return false;
    }

    /// <summary>
    /// Cost so far grows by 1.0 per step, and the subclass supplies the estimate to the
    /// destination. Example with AStar4D: predecessor cost 2, successor (3,4), destination (0,0)
    /// gives 3 + 7 = 10. The successor is queued under 10 and its record updated if it was never
    /// reached (total still double.MaxValue) or its previous total was above 10.
    /// </summary>
    private void CalculateMovementCosts(Coordinate2D predecessor, Coordinate2D successor)
    {
        var destination = _DestinationNode;
        var cellDetails = _CellDetails;

        var predecessorCell = cellDetails.Get(predecessor);
        var successorCell = cellDetails.Get(successor);

        double updatedMovementCost = predecessorCell.MovementCost + 1.0;
        double estimatedMovementCost = CalculateMovementCostValue(successor, destination);
        // estimate the total travel cost to node
        double updatedTotalCost = updatedMovementCost + estimatedMovementCost;

        var successorTotalMovementCost = successorCell.TotalMovementCost;
        if (successorTotalMovementCost.IsMaxValue() || successorTotalMovementCost > updatedTotalCost)
        {
            _OpenList.Add(updatedTotalCost, successor);

            successorCell.SetPredecessorAndCost(predecessor, updatedMovementCost, estimatedMovementCost);
        }
    }

    private bool IsInValidRange(Coordinate2D coordinate)
    {
        (var x, var y) = coordinate;

        // X is bounded by rows and Y by columns. On a 3-row, 5-column grid, (5,2) fails and (2,4)
        // passes.
        return x >= 0 && x < _Rows &&
               y >= 0 && y < _Columns;
    }

    private bool IsUnblocked(Coordinate2D coordinate) => IsUnblocked(coordinate.X, coordinate.Y);
    /// <summary>
    /// Only a grid value of exactly 1 is free; 0, 2 or any other value counts as blocked.
    /// </summary>
    private bool IsUnblocked(int row, int col) => _Grid[row, col] == 1;

    private bool IsClosed(Coordinate2D coordinate) => IsClosed(coordinate.X, coordinate.Y);
    private bool IsClosed(int x, int y) => _ClosedList[x, y];

    /// <summary>
    /// Walks predecessors from the destination, inserting each cell at the front, and stops at the
    /// source, whose predecessor is itself; the source is then put first. Example: with the links
    /// (0,2)→(0,1)→(0,0), source (0,0) and destination (0,2) give [(0,0), (0,1), (0,2)].
    /// </summary>
    private List<Coordinate2D> GetResultingPath()
    {
        var current = _DestinationNode;
        var path = new List<Coordinate2D>();

        while (true)
        {
            if (!HasPredecessor(current, out var predecessor))
                break;

            path.Insert(0, current);
            current = predecessor;
        }

        path.Insert(0, _SourceNode);
        return path;
    }

    /// <summary>
    /// Applies every offset as it is, so the result can include coordinates off the grid;
    /// CheckNeighboursForDestination filters those out.
    /// </summary>
    private List<Coordinate2D> GetNeighbours(Coordinate2D coordinate)
    {
        return GetNeighbourCellOffsets()
            .Select(offset => coordinate.AddOffset(offset))
            .ToList();
    }

    private bool IsDestination(Coordinate2D coordinate)
    {
        return coordinate.IsEqualTo(_DestinationNode);
    }

    private void InitialiseCells()
    {
        var cellDetails = _CellDetails;
        for (var row = 0; row < _Rows; row++)
        {
            for (var col = 0; col < _Columns; col++)
            {
                cellDetails.Initialise(row, col);
                // A predecessor of (-1,-1) and both costs at double.MaxValue mark a cell as not
                // yet reached, which CalculateMovementCosts detects through TotalMovementCost.
                cellDetails.SetPredecessorAndCost(row, col, -1, -1, double.MaxValue, double.MaxValue);
            }
        }
    }


    private void InitialiseStartingNode()
    {
        // Initialise the parameters of the starting node
        var cellDetails = _CellDetails;
        var (x, y) = _SourceNode;
        // The source becomes its own predecessor with zero costs; HasPredecessor relies on this
        // self-link to end the path walk.
        cellDetails.SetPredecessorAndCost(x, y, x, y);
        // Put the starting node on the open list
        _OpenList.Add(new OpenListItem(0.0, new Coordinate2D(x, y)));
    }

    private bool HasPredecessor(Coordinate2D coordinate, out Coordinate2D predecessor)
    {
        var cell = _CellDetails.Get(coordinate);

        predecessor = cell.Predecessor;
        // Returns false only when the cell points to itself, which InitialiseStartingNode sets up
        // for the source.
        return !predecessor.IsEqualTo(coordinate);
    }

    /// <summary>
    /// SortedSet keeps only one of any items that compare equal, so the coordinate tie-break keeps
    /// different cells with the same estimate apart. Only an identical estimate and coordinate
    /// collapse into a single entry. On equal estimates, the smaller X comes first, then the
    /// smaller Y.
    /// </summary>
    private static Comparer<OpenListItem> CreateOpenListItemComparer() => Comparer<OpenListItem>.Create((a, b) =>
    {
        var result = a.Estimation.CompareTo(b.Estimation);
        if (result != 0)
            return result;
        result = a.Coordinate.X.CompareTo(b.Coordinate.X);
        return result != 0 ? result : a.Coordinate.Y.CompareTo(b.Coordinate.Y);
    });
    private static List<Offset2D> GenerateNeighborOffsets()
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

    /// <summary>
    /// Offsets added to a cell to produce its candidate neighbours.
    /// </summary>
    protected abstract List<Offset2D> GetNeighbourCellOffsets();
    /// <summary>
    /// Estimated cost from a cell to the destination, added to the cost so far to rank open
    /// entries.
    /// </summary>
    protected abstract double CalculateMovementCostValue(Coordinate2D source, Coordinate2D destination);
}

public static class AStarExtensions
{
    /// <summary>
    /// An entry that the set's comparer finds equal to one already present is not added a second
    /// time.
    /// </summary>
    public static void Add(this SortedSet<OpenListItem> items, double estimation, Coordinate2D coordinate)
    {
        items.Add(new OpenListItem(estimation, coordinate));
    }

    public static void SetClosed(this bool[,] closedItems, OpenListItem openListItem)
    {
        closedItems.SetClosed(openListItem.Coordinate);
    }

    public static void SetClosed(this bool[,] closedItems, Coordinate2D coordinate)
    {
        closedItems[coordinate.X, coordinate.Y] = true;
    }


    public static Cell Get(this Cell[,] cellDetails, Coordinate2D coordinate)
    {
        return cellDetails[coordinate.X, coordinate.Y];
    }


    public static void Initialise(this Cell[,] cellDetails, int x, int y)
    {
        cellDetails[x, y] = new Cell();
    }

    /// <summary>
    /// Costs left unspecified default to 0, which is how the source and destination records get
    /// written.
    /// </summary>
    public static void SetPredecessorAndCost(
        this Cell[,] cellDetails,
        Coordinate2D current,
        Coordinate2D predecessor,
        double movementCost = 0,
        double estimatedMovementCost = 0)
    {
        var cell = cellDetails.Get(current);
        cell.SetPredecessorAndCost(predecessor, movementCost, estimatedMovementCost);
    }
    public static void SetPredecessorAndCost(
        this Cell[,] cellDetails,
        int x, int y,
        int parentX, int parentY,
        double movementCost = 0,
        double estimatedMovementCost = 0)
    {
        cellDetails[x, y].SetPredecessorAndCost(parentX, parentY, movementCost, estimatedMovementCost);
    }

    public static void SetPredecessorAndCost(
        this Cell cell,
        Coordinate2D predecessor,
        double movementCost = 0,
        double estimatedMovementCost = 0)
    {
        cell.SetPredecessorAndCost(predecessor.X, predecessor.Y, movementCost, estimatedMovementCost);
    }

    /// <summary>
    /// Overwrites both costs and writes the parent into the existing Predecessor object's X and Y,
    /// so the same Predecessor instance is changed in place.
    /// </summary>
    public static void SetPredecessorAndCost(
        this Cell cell,
        int parentX, int parentY,
        double movementCost = 0,
        double estimatedMovementCost = 0)
    {
        cell.MovementCost = movementCost;
        cell.EstimatedMovementCost = estimatedMovementCost;
        cell.Predecessor.X = parentX;
        cell.Predecessor.Y = parentY;
    }


    public static void SetMovementCost(
        this Cell[,] cellDetails,
        Coordinate2D current,
        double cost)
    {
        var cell = cellDetails.Get(current);
        cell.SetMovementCost(cost);
    }

    public static void SetMovementCost(
        this Cell cell,
        double cost)
    {
        cell.MovementCost = cost;
    }

    public static double AlmostDoubleMaxValue { get => double.MaxValue; }
    /// <summary>
    /// AlmostDoubleMaxValue equals double.MaxValue, so this is true only for exactly
    /// double.MaxValue; positive infinity fails the upper bound.
    /// </summary>
    public static bool IsMaxValue(this double value)
    {
        return AlmostDoubleMaxValue <= value && value <= double.MaxValue;
    }
}
