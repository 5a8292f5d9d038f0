/*
 * Runs a path search on a search grid and turns the result into editor coordinates and WPF
 * geometry. SearchPath scales the source and target down by the default factor of 3, asks the
 * factory to search with the chosen algorithm, scales each found cell back up and can pass the
 * list through CompressPath. CompressPath walks the path once and uses the Count helpers to skip
 * repeated points and runs that pass the X or Y check, keeping only the ends of each run. The
 * CreatePathGeometry overloads turn a coordinate list into an open PathGeometry made of stroked
 * line segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using OneOf.Types;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Pathfinding;

public class PathFindingFacade
{
    /// <summary>
    /// Set in the constructor to a new PathFindingFactory, so every facade searches through that
    /// implementation.
    /// </summary>
    private readonly IPathFindingFactory _Factory;

    public PathFindingFacade()
    {
        _Factory = new PathFindingFactory();
    }

    public SearchResult SearchPath(SearchGrid searchGrid, Coordinate2D source, Coordinate2D target,
        PathFindingSettings? settings = null)
    {
        // A null settings argument falls back to Default, which uses AStar8D and compresses the
        // path.
        if (settings == null)
            settings = PathFindingSettings.Default;

        // The grid is expected at the downscaled resolution, so the end points are converted with
        // the same default factor of 3 before the search.
        var source_Downscaled = source.ToScaledDownCoordinate();
        var target_Downscaled = target.ToScaledDownCoordinate();

        var pathFindingInput = new PathFindingParameter(searchGrid, source_Downscaled, target_Downscaled);
        
        var result = _Factory.Search(pathFindingInput, settings.Algorithm);

        // On failure the error is traced and returned as the result, and nothing is scaled or
        // compressed.
        if (result.TryPickT1(out var error, out var found))
        {
            System.Diagnostics.Trace.TraceError(error.Value.ToDialogString());
            return error;
        }

        found = result.AsT0;

        var foundPath = found.Value;

        // Each grid cell is mapped back with the default factor of 3 and ScaleUpPosition.TopLeft.
        var path = foundPath
            .Select(x => x.ToScaledUpCoordinate());

        var pathList = path.ToList();
        
        if (settings.CompressPath == false)
            return pathList.ToList().AsSuccess();

        var compressedPath = CompressPath(pathList);

        return compressedPath.AsSuccess();
    }

    /// <summary>
    /// Returns a new list. An empty input gives an empty list, and a single point comes back
    /// unchanged. AddCurrentItem is false only for the item a skip lands on, because that item was
    /// already added as the end of the previous run.
    /// </summary>
    public List<Coordinate2D> CompressPath(List<Coordinate2D> coordinates)
    {
        var AddCurrentItem = true;
        var compressedCoordinates = new List<Coordinate2D>();

        for (var i = 0; i < coordinates.Count; i++)
        {
            var currentCoordinate = coordinates[i];
            var itemsRemaining = coordinates.Count - (i + 1);

            if (AddCurrentItem == true)
                compressedCoordinates.Add(currentCoordinate);
            else
                AddCurrentItem = true;

            if (itemsRemaining == 0)
                break;

            var nextCoordinate = coordinates[i + 1];

            // If the next point shares no coordinate with the current one, the current point is
            // kept as a corner and the loop moves on.
            if (nextCoordinate.AnyCoordinateMatches(currentCoordinate) == false)
                continue;

            // The checks run in order: exact repeats first, then runs that pass the X check, then
            // runs that pass the Y check. Only the first nonzero count is acted on.
            var itemsEqualToCurrentItem = CountItemsEqualTo(coordinates, currentCoordinate, i);

            if (itemsEqualToCurrentItem != 0)
            {
                // The minus 2 undoes both the loop's own increment and the step past the run, so
                // the next pass lands on the run's last item. For i = 0 with two matches, i
                // becomes 1 and the loop continues at index 2.
                i = IncrementLoopIndexBySkippingElements(i, itemsEqualToCurrentItem) - 2;
                AddCurrentItem = false;
                continue;
            }

            var itemsWithMatchingX = CountItemsWithMatchingX(coordinates, currentCoordinate, i);
            if (itemsWithMatchingX != 0)
            {
                // The run's last item is added here and then becomes the next current item without
                // being added twice, so a straight stretch keeps only its two ends.
                AddLastMatchingItemToCollection(coordinates, compressedCoordinates, i, itemsWithMatchingX);
                i = IncrementLoopIndexBySkippingElements(i, itemsWithMatchingX) - 2;
                AddCurrentItem = false;
                continue;
            }

            var itemsWithMatchingY = CountItemsWithMatchingY(coordinates, currentCoordinate, i);
            if (itemsWithMatchingY != 0)
            {
                AddLastMatchingItemToCollection(coordinates, compressedCoordinates, i, itemsWithMatchingY);
                i = IncrementLoopIndexBySkippingElements(i, itemsWithMatchingY) - 2;
                AddCurrentItem = false;
                continue;
            }
        }

        return compressedCoordinates;
    }

    private static void AddLastMatchingItemToCollection(List<Coordinate2D> coordinates,
        List<Coordinate2D> resultCollection, int currentIndex, int matchingItems)
    {
        // matchingItems counts the items after currentIndex, so their sum is the index of the
        // run's last item. For index 4 with 3 matches, that is index 7.
        var indexOfLastEqualItem = currentIndex + matchingItems;
        var lastItem = coordinates[indexOfLastEqualItem];
        
        resultCollection.Add(lastItem);
    }

    /// <summary>
    /// Returns the index just past the run: the current item plus the itemsToSkip items that follow
    /// it.
    /// </summary>
    internal static int IncrementLoopIndexBySkippingElements(int currentIndex, int itemsToSkip)
    {
        return currentIndex + 1 + itemsToSkip;
    }
    
    internal static int CountItemsEqualTo(List<Coordinate2D> coordinates, Coordinate2D currentCoordinate, int currentIndex)
    {
        return CountItemsDynamically(coordinates, currentCoordinate, currentIndex, (c1, c2) => c1.IsEqualTo(c2));
    }

    internal static int CountItemsWithMatchingX(List<Coordinate2D> coordinates, Coordinate2D currentCoordinate, int currentIndex)
    {
        return CountItemsDynamically(coordinates, currentCoordinate, currentIndex, (c1, c2) => c1.XMatches(c2));
    }

    internal static int CountItemsWithMatchingY(List<Coordinate2D> coordinates , Coordinate2D currentCoordinate , int currentIndex)
    {
        return CountItemsDynamically(coordinates, currentCoordinate, currentIndex, (c1, c2) => c1.YMatches(c2));
    }

    /// <summary>
    /// Counts only the consecutive items after currentIndex that pass equalityCheck against
    /// currentCoordinate, and stops at the first item that fails. An index at or past the end gives
    /// 0.
    /// </summary>
    internal static int CountItemsDynamically(List<Coordinate2D> coordinates , Coordinate2D currentCoordinate , int currentIndex , Func<Coordinate2D,Coordinate2D,bool> equalityCheck)
    {
        var hasNextElements = coordinates.Count > currentIndex;

        if (hasNextElements == false)
            return 0;

        var itemsWithMatchingX = 0;
        
        for (var j = (currentIndex + 1); j < coordinates.Count; j++)
        {
            var nextCoordinate = coordinates[j];

            var foundMatch = equalityCheck(currentCoordinate, nextCoordinate);

            if (foundMatch == false)
            {
                break;
            }

            itemsWithMatchingX++;
            continue;
        }

        return itemsWithMatchingX;
    }

    /// <summary>
    /// The figure starts at startPoint, runs through every coordinate and ends with a segment to
    /// endPoint. It is left open, and every segment is stroked.
    /// </summary>
    public PathGeometry CreatePathGeometry(List<Coordinate2D> coordinates, Point startPoint, Point endPoint)
    {
        var lineSegmentCollection = new List<LineSegment>();

        foreach (var coordinate in coordinates)
        {
            lineSegmentCollection.Add(
                new LineSegment(coordinate.ToPoint() , true)
            );
        }

        lineSegmentCollection.Add(new LineSegment(endPoint, true));

        var pathFigure = new PathFigure(startPoint, lineSegmentCollection, false);

        var geometry = new PathGeometry(new PathFigure[] { pathFigure });

        return geometry;
    }

    public PathGeometry CreatePathGeometry(List<Coordinate2D> coordinates)
    {
        // An empty list or a single point cannot form a line, so an empty geometry is returned.
        if (coordinates.Count < 2)
            return new PathGeometry();

        var startCoordinate = coordinates[0];
        // The first coordinate becomes the figure's start, and the items Slice takes from index 1
        // become stroked segments.
        var endCoordinates = coordinates.Slice(1, coordinates.Count - 1);
        
        var lineSegments = new List<LineSegment>();

        foreach (var coordinate in endCoordinates)
        {
            lineSegments.Add(
                new LineSegment(coordinate.ToPoint() , true)
            );
        }

        var pathFigure = new PathFigure(startCoordinate.ToPoint(), lineSegments , false);

        var geometry = new PathGeometry(new PathFigure[] { pathFigure });

        return geometry;
    }
}
