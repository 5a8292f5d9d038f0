/*
 * Helpers that compare coordinates by value, shift them by offsets, add to lists from raw numbers,
 * and measure the distances the A* heuristics use.
 */
namespace TorleLor.Editor.Pathfinding;

public static class CoordinateExtensions
{
    /// <summary>
    /// Compares X and Y, so two separate instances at the same position count as equal here.
    /// </summary>
    public static bool IsEqualTo(this Coordinate2D c1, Coordinate2D c2)
    {
        return c1.X == c2.X && c1.Y == c2.Y;
    }

    /// <summary>
    /// Returns a new coordinate and leaves the input unchanged, e.g. (2,3) plus (-1,1) gives (1,4).
    /// </summary>
    public static Coordinate2D AddOffset(this Coordinate2D coordinate, Offset2D offset)
    {
        return new Coordinate2D(coordinate.X + offset.X, coordinate.Y + offset.Y);
    }

    public static void Add(this List<PositionAndDimension2D> items, int x, int y, int width, int height)
    {
        items.Add(new(new(x, y), new(width, height)));
    }

    public static Coordinate2D Add(this Coordinate2D item1, Coordinate2D item2)
    {
        return new(item1.X + item2.X, item1.Y + item2.Y);
    }

    public static void Add(this List<Coordinate2D> items, int x, int y)
    {
        items.Add(new(x, y));
    }

    public static void Add(this List<PositionAndDimensionWithExclusions2D> items, int x, int y, int width, int height, List<PositionAndDimension2D>? exclusions = null)
    {
        items.Add(new(new(new(x, y), new(width, height)), exclusions));
    }

    public static bool XMatches(this Coordinate2D c1, Coordinate2D c2) => c1.X == c2.X;
    public static bool YMatches(this Coordinate2D c1, Coordinate2D c2) => c1.Y == c2.Y;
    /// <summary>
    /// True when the two share a row value or a column value.
    /// </summary>
    public static bool AnyCoordinateMatches(this Coordinate2D c1, Coordinate2D c2) => c1.XMatches(c2) || c1.YMatches(c2);

    public static double EuclideanDistance(this Coordinate2D source, Coordinate2D destination) => Math.Sqrt(Math.Pow(source.X - destination.X, 2) + Math.Pow(source.Y - destination.Y, 2));
    /// <summary>
    /// Example: (0,0) to (2,3) gives 5 here and about 3.61 as Euclidean distance.
    /// </summary>
    public static double ManhattanDistance(this Coordinate2D source, Coordinate2D destination) => Math.Abs(source.X - destination.X) + Math.Abs(source.Y - destination.Y);
}
