/*
 * Builds a search grid at one third of the given size. A grid of ints, sized from the dimensions
 * scaled down by 3, is filled with 1, and then every child element is marked blocked on it. Both
 * phases are timed and traced before the grid is wrapped in a SearchGrid.
 */
using System.Collections.Generic;
using System.Diagnostics;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Pathfinding;

//A search grid builder that scales down the grid by a 3
public class DownscaledSearchGridBuilder : SearchGridBuilder
{
    internal override SearchGrid BuildSearchGrid(Dimension2D gridDimensions, List<PositionAndDimensionWithExclusions2D> childElements)
    {
        var sw = new Stopwatch();
        
        sw.Start();
        var grid = GenerateScaledDownGrid(gridDimensions);
        sw.Stop();
        
        Trace.TraceInformation($"Initialising the grid took {sw.ElapsedMilliseconds} ms");
        
        sw.Restart();
        
        foreach (var child in childElements)
        {
            MarkItemBlocked(grid, child, true);
        }

        sw.Stop();
        
        Trace.TraceInformation($"Marking {childElements.Count} items blocked took {sw.ElapsedMilliseconds} ms");

        return new SearchGrid(grid);
    }

    internal static int[,] GenerateScaledDownGrid(Dimension2D gridDimensions)
    {
        // This factor of 3 has to agree with the default factor that PathFindingFacade uses to
        // scale end points down and paths back up.
        var scaledDownVersion = gridDimensions.ToScaledDownDimension(scaleFactor: 3);

        var xSize = scaledDownVersion.X;
        var ySize = scaledDownVersion.Y;

        var grid = InitialiseGrid(xSize, ySize, initValue: 1);

        return grid;
    }
}
