/*
 * Builds the search grid at full resolution and then shrinks it. The grid starts as 1 everywhere,
 * each child is stamped with its local 0/1 map in list order, and the result is scaled down by
 * ScaleFactor, in parallel unless disabled, with each phase's duration traced.
 */
using System.Diagnostics;

namespace TorleLor.Editor.Pathfinding;

public class UnscaledSearchGridBuilder : SearchGridBuilder
{
    private readonly bool _ParallelIfPossible;

    public UnscaledSearchGridBuilder(
        bool parallelIfPossible = true)
    {
        _ParallelIfPossible = parallelIfPossible;
    }
    
    internal override SearchGrid BuildSearchGrid(Dimension2D gridDimensions, List<PositionAndDimensionWithExclusions2D> childElements)
    {
        var (width, height) =
            (((XY)gridDimensions).X, ((XY)gridDimensions).Y);

        var sw = new Stopwatch();
        sw.Start();
        var grid = InitialiseGrid(width, height);
        sw.Stop();
        Trace.TraceInformation($"Initialising the grid took {sw.ElapsedMilliseconds} ms");

        sw.Restart();
        foreach (var item in childElements)
        {
            MarkItemBlocked(grid, item, false);
        }
        sw.Stop();
        Trace.TraceInformation($"Marking {childElements.Count} items blocked took {sw.ElapsedMilliseconds} ms");

        sw.Restart();
        // Both paths produce the same raster; the flag only chooses between sequential work and
        // Parallel.ForEach.
        var scaledDown = _ParallelIfPossible ? ScaleDownInParallel(grid) : ScaleDown(grid);
        sw.Stop();
        Trace.TraceInformation($"Scaling down the grid took {sw.ElapsedMilliseconds} ms");

        return new SearchGrid(scaledDown);
    }
}
