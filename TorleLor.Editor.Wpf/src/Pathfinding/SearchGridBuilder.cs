/*
 * Turns a WPF Grid's child elements into an int raster for path finding. In that raster 0 marks
 * cells covered by an element, which the raster views draw red, and 1 is the value InitialiseGrid
 * fills in by default. BuildSearchGrid(Grid) collects each FrameworkElement's rectangle and, for
 * MacroItem and DataKonfigItem children, rectangles around their IO elements; a subclass then
 * stamps these onto a grid with MarkItemBlocked. Each element is stamped from its own local map,
 * where its whole area is 0 and its IO zones are 1. Rasters are indexed [x, y], and ScaleDown
 * makes one coarse cell stand for a 2^ScaleFactor square of fine cells.
 */
using CommunityToolkit.HighPerformance;
using SiMon_Classes;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DataKonfigIOElement = TorleLor.Editor.Controls.IO.DataKonfigIOElement;
using EditorWorkspaceItem = TorleLor.Editor.Controls.Workspace.EditorWorkspaceItem;
using IOElement = TorleLor.Editor.Controls.IO.IOElement;
using IOElementType = SiMon_Classes.IOElementType;

namespace TorleLor.Editor.Pathfinding;

/// <summary>
/// Subclasses supply only the raster-building step from a grid size and the collected rectangles;
/// everything else here is shared static helpers.
/// </summary>
public abstract class SearchGridBuilder
{
    /// <summary>
    /// An exponent, not a pixel count: with 3, one coarse cell spans 2^3 = 8 fine cells per side,
    /// as GetPixelsForFactor computes.
    /// </summary>
    public const int ScaleFactor = 3;
    
    //
    // build search grid methods
    //

    /// <summary>
    /// Builds a search grid from a Grid. <br />
    /// All children of type <see cref="FrameworkElement" /> are taken into account. For the known
    /// <see cref="EditorWorkspaceItem" /> types their exclusion zones are added as well.
    /// </summary>
    /// <param name="grid"></param>
    /// <returns></returns>
    public SearchGrid BuildSearchGrid(Grid grid)
    {
        var gridDimensions = grid.ToDimension();
        // Only FrameworkElement children are taken, and each one becomes a rectangle to stamp
        // whatever its type; only the known item types add IO zones on top.
        var gridElements = grid.Children.OfType<FrameworkElement>().ToList();
        List<PositionAndDimensionWithExclusions2D> elementsWithExclusion = [];
        foreach (var element in gridElements)
        {
            // The rectangle is in the grid's coordinates, while the zones computed next are
            // relative to the element's own top-left corner.
            var positionAndDimension = element.ToPositionAndDimension();
            var exclusionsPerType = GetExclusionsForFrameworkType(element, positionAndDimension);
            elementsWithExclusion.Add(new PositionAndDimensionWithExclusions2D(positionAndDimension, exclusionsPerType));
        }

        // The subclass decides the resolution, the initial fill and whether and how the raster is
        // scaled.
        return BuildSearchGrid(gridDimensions, elementsWithExclusion);
    }

    internal abstract SearchGrid BuildSearchGrid(Dimension2D gridDimensions,
        List<PositionAndDimensionWithExclusions2D> childElements);
    
    
    /// <summary>
    /// Convenience overload that draws a SearchGrid's Data.
    /// </summary>
    public static Canvas DrawPathFindingRaster(SearchGrid searchGrid, int scaleFactor = ScaleFactor)
    {
        return DrawPathFindingRaster(searchGrid.Data, scaleFactor);
    }
    
    public static Canvas DrawPathFindingRaster(int[,] searchGridData, int scaleFactor = ScaleFactor)
    {
        // Each raster cell is drawn as a square of 2^scaleFactor pixels, which is 8 with the
        // default factor.
        int size = GetPixelsForFactor(scaleFactor);
        // Only cells equal to 0 get a rectangle; all other cells show the light green canvas
        // background.
        return DrawSelectedRaster(searchGridData, 0, size);
    }

    /// <summary>
    /// Draws one red square per cell equal to valueToDraw on a canvas sized width*size by
    /// height*size, and puts the cell value in the tooltip and Tag for inspection.
    /// </summary>
    public static Canvas DrawSelectedRaster(int[,] searchGridData, int valueToDraw, int size)
    {
        var sw = new Stopwatch();
        try
        {
            sw.Start();
            // Dimension 0 is the width and dimension 1 the height, matching the [x, y] indexing
            // used in the loop.
            var width = searchGridData.GetLength(0);
            var height = searchGridData.GetLength(1);
            Canvas canvas = new()
            {
                Background = Brushes.LightGreen,
                Width = width * size,
                Height = height * size
            };

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var value = searchGridData[x, y];
                    if (value != valueToDraw)
                        continue;
                    
                    var positionLeft = x * size;
                    var positionTop = y * size;
                    
                    Rectangle rect = new()
                    {
                        Height = size, Width = size, Fill = Brushes.IndianRed, Stroke = Brushes.Black,
                        StrokeThickness = 0.5, ToolTip = $"{x} x {y}: {value}", Tag = value
                    };
                    Canvas.SetLeft(rect, positionLeft);
                    Canvas.SetTop(rect, positionTop);
                    canvas.Children.Add(rect);
                }
            }
            return canvas;
        }
        finally
        {
            // This runs in the finally block, so the elapsed time is traced even when drawing
            // throws.
            sw.Stop();
            Trace.TraceInformation($"Drawing the path finding raster took: {sw.ElapsedMilliseconds} ms");
        }
    }

    /// <summary>
    /// Unlike DrawSelectedRaster, this adds a rectangle for every cell, red for 0 and green
    /// otherwise; a 200x150 grid therefore yields 30,000 canvas children.
    /// </summary>
    public static Canvas DrawFullRaster(int[,] searchGridData, int size)
    {
        var sw = new Stopwatch();
        try
        {
            sw.Start();
            var width = searchGridData.GetLength(0);
            var height = searchGridData.GetLength(1);
            Canvas canvas = new()
            {
                Background = Brushes.LightGreen, Width = width * size, Height = height * size
            };

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var value = searchGridData[x, y];
                    var positionLeft = x * size;
                    var positionTop = y * size;
                    Rectangle rect = new()
                    {
                        Height = size, Width = size, Fill = value == 0 ? Brushes.IndianRed : Brushes.LightGreen, Stroke = Brushes.Black,
                        StrokeThickness = 0.5, ToolTip = $"{x} x {y}: {value}", Tag = value
                    };
                    Canvas.SetLeft(rect, positionLeft);
                    Canvas.SetTop(rect, positionTop);
                    canvas.Children.Add(rect);
                }
            }

            return canvas;
        }
        finally
        {
            sw.Stop();
            Trace.TraceInformation($"Drawing the path finding raster took: {sw.ElapsedMilliseconds} ms");
        }
    }

    //
    // Misc methods
    //
    /// <summary>
    /// Marks a defined area (which can be an item or a exclusion zone) as blocked
    /// </summary>
    /// <param name="grid">The grid in which the item needs to get blocked</param>
    /// <param name="itemToBlock">The item inclusive the exclusion zones whichb should be blocked</param>
    /// <param name="gridIsDownscaled">States whether the grid is scale down relative to the default</param>
    internal static void MarkItemBlocked(int[,] grid, PositionAndDimensionWithExclusions2D itemToBlock, bool gridIsDownscaled)
    {
        var itemSpace = itemToBlock.Space;
        var exclusions = itemToBlock.Exclusions;
        // Builds an item-sized local map that is 0 over the whole item and 1 inside each IO zone;
        // zone coordinates are relative to the item's top-left corner.
        var itemSpaceAndExclusion = BuildExclusionMap(itemSpace, exclusions);

        // On a downscaled grid both the position and the local map are shrunk, and a coarse map
        // cell stays 1 if any of its fine cells is 1, so a thin IO zone survives scaling.
        var spaceToBlock = gridIsDownscaled ? itemSpace.ToScaledDownVersion() : itemSpace;
        var adaptedGrid = gridIsDownscaled ? ScaleDown(itemSpaceAndExclusion) : itemSpaceAndExclusion;
        
        var position = spaceToBlock.Position;
        var (width, height) = (adaptedGrid.GetLength(0), adaptedGrid.GetLength(1));
            
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                var xInGrid = x + position.X;
                var yInGrid = y + position.Y;
                var value = adaptedGrid[x, y];
                // Cells outside the grid are skipped, so an item reaching past the grid edge is
                // clipped like in the overload below.
                if (xInGrid < 0 || yInGrid < 0 || xInGrid >= grid.GetLength(0) || yInGrid >= grid.GetLength(1))
                    continue;
                // Both values are copied, so where items overlap a later item overwrites an
                // earlier one, including turning 0 back into 1 inside its IO zones; the order of
                // the items therefore matters.
                grid[xInGrid, yInGrid] = value;
            }
        }
    }

    /// <summary>
    /// Writes blockValue over the rectangle cell by cell and traces a warning for each cell outside
    /// the grid instead of throwing; BuildExclusionMap calls it with the value 1 to open IO zones.
    /// </summary>
    internal static void MarkItemBlocked(int[,] grid, PositionAndDimension2D itemToBlock, bool gridIsDownscaled, int blockValue = 0)
    {
        var position = itemToBlock.Position;
        var dimension = itemToBlock.Dimension;
        if (gridIsDownscaled)
        {
            // The position and size are converted before looping, so on a downscaled grid the loop
            // counts coarse cells.
            position = position.ToScaledDownCoordinate();
            dimension = dimension.ToScaledDownDimension();
        }
            
        var (height, width) = (dimension.Y, dimension.X);

        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                var xInGrid = x + position.X;
                var yInGrid = y + position.Y;

                var setSuccessfully = BlockGridCoordinate(grid, xInGrid, yInGrid, blockValue);
                if (setSuccessfully is true)
                    continue;
                
                // Each out-of-range cell produces two trace lines: a rectangle reaching 3 columns
                // past the grid over 40 rows gives 120 cells and 240 lines.
                Trace.TraceWarning("Could not mark item blocked: ");
                Trace.TraceWarning($"Item dimensions: {itemToBlock.Dimension.X}/{itemToBlock.Dimension.Y}, Position: {itemToBlock.Position.X}/{itemToBlock.Position.Y}, Pixel coordinate: {xInGrid}/{yInGrid}");
            }
        }
    }

    /// <summary>
    /// Returns false when x or y is outside the grid.
    /// </summary>
    internal static bool BlockGridCoordinate(int[,] grid, int x, int y, int blockedValue = 0)
    {
        // rows and columns are simply dimensions 0 and 1, which the rest of the file treats as x
        // and y.
        var (rows, columns) = (grid.GetLength(0), grid.GetLength(1));
        if (x < 0 || x >= rows)
            return false;

        if (y < 0 || y >= columns)
            return false;
        
        grid[x, y] = blockedValue;
        
        return true;
    }
    
    /// <summary>
    /// Same as the overload below, except that the flag goes to MarkItemBlocked as
    /// gridIsDownscaled; true shrinks each zone's position and size before it is written.
    /// </summary>
    private static int[,] BuildExclusionMap(PositionAndDimension2D itemSpace,
        List<PositionAndDimension2D>? exclusions, bool itemSpaceIsUnscaled)
    {
        var (height, width) = (itemSpace.Dimension.Y, itemSpace.Dimension.X);
        // Starts at 0 everywhere, so the whole item area counts as covered until its zones are
        // opened.
        var grid = InitialiseGrid(width, height, 0);
        if (exclusions is not null)
            foreach (var exclusion in exclusions)
            {
                MarkItemBlocked(grid, exclusion, itemSpaceIsUnscaled, 1);
            }
        
        return grid;
    }
    
    private static int[,] BuildExclusionMap(PositionAndDimension2D itemSpace,
        List<PositionAndDimension2D>? exclusions)
    {
        var (height, width) = (itemSpace.Dimension.Y, itemSpace.Dimension.X);
        var grid = InitialiseGrid(width, height, 0);
        if (exclusions is not null)
            foreach (var exclusion in exclusions)
            {
                // Zones are written at full resolution; MarkItemBlocked scales the finished map
                // afterwards when the target grid is downscaled.
                MarkItemBlocked(grid, exclusion, false, 1);
            }
        
        return grid;
    }

    /// <summary>
    /// The array is [width, height]; UnscaledSearchGridBuilder relies on the default fill of 1 for
    /// cells that no element covers.
    /// </summary>
    protected static int[,] InitialiseGrid(int width, int height, int initValue = 1)
    {
        var data = new int[width, height];
        var spanned = new Span2D<int>(data);
        spanned.Fill(initValue);
        return data;
    }
    
    //
    // Scaling methods
    //
    
    protected static int GetPixelsForFactor(int scaleFactor = ScaleFactor) => (int)Math.Pow(2, scaleFactor);

    /// <summary>
    /// Sequential counterpart of ScaleDownInParallel with the same result; the target size comes
    /// from the ScaleDown extension on int, and SetGridValue fills each target cell.
    /// </summary>
    protected static int[,] ScaleDown(int[,] grid, int scaleFactor = ScaleFactor)
    {
        var (width, height) = (grid.GetLength(0), grid.GetLength(1));
        var (scaledWidth, scaledHeight) = (width.ScaleDown(scaleFactor, true), height.ScaleDown(scaleFactor, true));
        
        // Filled with 0 first, but the loop below overwrites every cell.
        var scaledGrid = InitialiseGrid(scaledWidth, scaledHeight, 0);
        var pixelForFactor = GetPixelsForFactor(scaleFactor);
        
        for (int x = 0; x < scaledWidth; x++)
        {
            for (int y = 0; y < scaledHeight; y++)
            {
                SetGridValue(grid, scaledGrid, x, y, scaleFactor, pixelForFactor);
            }
        }
        return scaledGrid;
    }

    protected static int[,] ScaleDownInParallel(int[,] grid, int scaleFactor = ScaleFactor)
    {
        var (width, height) = (grid.GetLength(0), grid.GetLength(1));
        var (scaledWidth, scaledHeight) = (width.ScaleDown(scaleFactor, true), height.ScaleDown(scaleFactor, true));

        var scaledDownGrid = InitialiseGrid(scaledWidth, scaledHeight, 0);
        var pixelForFactor = GetPixelsForFactor(scaleFactor);

        // All target coordinates are built as a list first; each iteration only reads the source
        // grid and writes its own target cell, so no two iterations write the same cell.
        var pairs = GeneratePermutations(scaledWidth, scaledHeight);
        Parallel.ForEach(pairs, xy =>
        {
            SetGridValue(grid, scaledDownGrid, xy.x, xy.y, scaleFactor, pixelForFactor);
        });
        return scaledDownGrid;
    }
    
    protected static void SetGridValue(int[,] grid, int[,] scaledDownGrid, int x, int y, int scaleFactor, int pixelForFactor)
    {
        // Target cell (x, y) reads the source block that starts at these scaled-up coordinates and
        // is pixelForFactor cells wide and high.
        var scaleUpPosX = x.ScaleUp(scaleFactor);
        var scaleUpPosY = y.ScaleUp(scaleFactor);
        
        // Value 1 wins: a target cell becomes 1 when any source cell in its 8x8 block is 1, and 0
        // only when none is, so a single 1 in the block keeps the coarse cell at 1.
        var valForCurrentPosition = GetDownScaleValueCheckSingleOccurance(grid, scaleUpPosX, scaleUpPosY,
            pixelForFactor, 1, 0);
        
        scaledDownGrid[x, y] = valForCurrentPosition;
    }

    /// <summary>
    /// Majority variant: counts 0s and 1s in the block, ignores other values and cells past the
    /// right or bottom edge, and returns 1 only when 1s strictly outnumber 0s; with 32 of each in
    /// an 8x8 block the result is 0.
    /// </summary>
    protected static int GetDownScaleValueCountOccurances(int[,] grid, int xOffset, int yOffset, int size)
    {
        int blockedCountInSquare = 0;
        int unblockedCountInSquare = 0;
        
        var (width, height) = (grid.GetLength(0), grid.GetLength(1));

        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                var xInOriginal = x + xOffset;
                var yInOriginal = y + yOffset;

                if (xInOriginal >= width)
                    continue;

                if (yInOriginal >= height)
                    continue;
                
                var originalVal = grid[xInOriginal, yInOriginal];

                switch (originalVal)
                {
                    case 0:
                        unblockedCountInSquare++;
                        break;
                    
                    case 1:
                        blockedCountInSquare++;
                        break;
                }
            }
        }
        return blockedCountInSquare <= unblockedCountInSquare ? 0 : 1;
    }
    
    protected static int GetDownScaleValueCheckSingleOccurance(int[,] grid, int xOffset, int yOffset, int size, int valueToCheckFor, int valueIfNoOccurance)
    {
        var (width, height) = (grid.GetLength(0), grid.GetLength(1));
        
        for (int x = 0; x < size; x++)
        {
            for (int y = 0; y < size; y++)
            {
                var xInOriginal = x + xOffset;
                var yInOriginal = y + yOffset;
                
                
                // Only the far edges are checked, so a block reaching past the right or bottom of
                // the source looks at its in-range part, and a block wholly outside returns
                // valueIfNoOccurance.
                if (xInOriginal >= width)
                    continue;

                if (yInOriginal >= height)
                    continue;
                
                var originalVal = grid[xInOriginal, yInOriginal];
                
                // Returns on the first match, so the rest of the block is not scanned.
                if (valueToCheckFor == originalVal) return valueToCheckFor;
            }
        }

        return valueIfNoOccurance;
    }

    /// <summary>
    /// Produces maxX*maxY pairs in x-major order; the order does not affect the result, because
    /// each target cell is computed independently.
    /// </summary>
    protected static List<(int x, int y)> GeneratePermutations(int maxX, int maxY)
    {
        List<(int x, int y)> pairs = [];
        for (int x = 0; x < maxX; x++)
        {
            for (int y = 0; y < maxY; y++)
            {
                pairs.Add((x, y));
            }
        }
        return pairs;
    }

    //
    // WPF Specific methodes for the builder
    //
    
    private static List<PositionAndDimension2D> GetExclusionsForFrameworkType(FrameworkElement item,
        PositionAndDimension2D itemSpace)
    {
        // Children of any other type get no zones and are stamped as one solid rectangle of 0.
        switch (item)
        {
            case MacroItem macroItem:
                return GetExclusionsForItemType(macroItem, itemSpace);

            case ImageMacroItem imageMacroItem:
                return GetExclusionsForItemType(imageMacroItem, itemSpace);

            case DataKonfigItem dataKonfigItem:
                return GetExclusionsForItemType(dataKonfigItem, itemSpace);

            default:
                return [];
        }
    }

    private static List<PositionAndDimension2D> GetExclusionsForItemType(MacroItem item, PositionAndDimension2D itemSpace)
    {
        List<PositionAndDimension2D> exclusions = [];
        // OfType drops entries that are not IOElement, so they take no part in the zone.
        var inputs = item.GetInputs().OfType<IOElement>();
        var outputs = item.GetOutputs().OfType<IOElement>();
        
        // Both zones are always added; a side without IO elements contributes the 0x0 EmptySpace,
        // which writes nothing.
        var inputExclusion = GetExclusionForIOs(inputs, item, itemSpace, IOElementType.Input);
        var outputExclusion =  GetExclusionForIOs(outputs, item, itemSpace, IOElementType.Output);
        exclusions.Add(inputExclusion);
        exclusions.Add(outputExclusion);

        return exclusions;
    }

    private static List<PositionAndDimension2D> GetExclusionsForItemType(ImageMacroItem item,
        PositionAndDimension2D itemSpace)
    {
        List<PositionAndDimension2D> exclusions = [];
        
        //Image macro atm no exclusions needed.

        return exclusions;
    }

    private static List<PositionAndDimension2D> GetExclusionsForItemType(DataKonfigItem item,
        PositionAndDimension2D itemSpace)
    {
        List<PositionAndDimension2D> exclusions = [];
        
        var dataKonfigInput = item.InputItem;
        var dataKonfigOutput = item.OutputItem;
        
        // Each IO element that is present gets its own zone, and a missing one adds none.
        if (dataKonfigInput is not null)
        {
            var inputExclusion = GetExclusionForIOs(dataKonfigInput, item, itemSpace);
            exclusions.Add(inputExclusion);
        }

        if (dataKonfigOutput is not null)
        {
            var outputExclusion = GetExclusionForIOs(dataKonfigOutput, item, itemSpace);
            exclusions.Add(outputExclusion);
        }

        return exclusions;
    }
    
    /// <summary>
    /// Computes one zone covering all IO elements on one side of a container, in container
    /// coordinates, padded by 5 above the topmost and below the bottom-most element.
    /// </summary>
    private static PositionAndDimension2D GetExclusionForIOs(IEnumerable<IOElement>? ioElements,
        EditorWorkspaceItem ioContainer, PositionAndDimension2D itemSpace, IOElementType ioType)
    {
        // Select is lazy, so MinBy and MaxBy each call TranslatePoint again for every element.
        var positions = ioElements .Select(x => new { Item = x,
            Position = x.TranslatePoint(new Point(0, 0), ioContainer) }); //position relative to the container item

        // The extremes are chosen by Y only; the element with the largest Y also supplies the X
        // and the width used below.
        var min = positions.MinBy(x => x.Position.Y); 
        var max = positions.MaxBy(x => x.Position.Y);

            
        // MinBy returns null for an empty sequence of this reference type, so a side without IO
        // elements yields EmptySpace.
        if (min is null)
            return EmptySpace; 

        if (max is null)
            return EmptySpace;
        
        
        
        switch (ioType)
        {
            case IOElementType.Input:
                var minYAsCoordinate = min.Position.ToCoordinate2D();
                var maxAsDimension = max.Item.ToDimension(roundUp: true);
                var maxAsCoordinate = max.Position.ToCoordinate2D();
                
                var inputLeft = 0;
                // Example: IOs at y 20 and 60, the lower one at x 0 and sized 12x10: top is 15,
                // width 12, height 60+10-15+5 = 60, covering rows 15 to 74 from the item's left
                // edge.
                var inputTop = int.Max(((XY)minYAsCoordinate).Y - 5, 0);
                var inputWidth = ((XY)maxAsDimension).X + ((XY)maxAsCoordinate).X;
                var inputHeight = ((XY)maxAsCoordinate).Y + ((XY)maxAsDimension).Y - inputTop + 5; 
                var inputExclusion = new PositionAndDimension2D(new Coordinate2D(inputLeft, inputTop),
                    new Dimension2D(inputWidth, inputHeight));
                
                return inputExclusion;
            
            case IOElementType.Output:
                var minYAsCoordinateOut = min.Position.ToCoordinate2D();
                var maxAsDimensionOut = max.Item.ToDimension(roundUp: true);
                var maxAsCoordinateOut = max.Position.ToCoordinate2D();
                
                // The output zone starts at the topmost element's X and runs to the item's right
                // edge; an item width of 200 and X of 188 give a width of 12.
                var left = ((XY)minYAsCoordinateOut).X;
                var top = int.Max(((XY)minYAsCoordinateOut).Y - 5, 0);
                var width  = ((XY)itemSpace.Dimension).X - left;
                var height = maxAsCoordinateOut.Y + ((XY)maxAsDimensionOut).Y - top + 5; 

                var outputExclusion = new PositionAndDimension2D(new Coordinate2D(left, top),
                    new Dimension2D(width, height));

                return outputExclusion;
        }
        
        // Reached only for an IOElementType value other than Input and Output.
        return EmptySpace;
    }

    private static PositionAndDimension2D EmptySpace => new(new Coordinate2D(0, 0), new Dimension2D(0, 0));
    
    /// <summary>
    /// Single-element variant with no vertical padding: an input zone runs from the item's left
    /// edge to the element's right edge, an output zone from the element's left edge to the item's
    /// right edge, both with the element's own height.
    /// </summary>
    private static PositionAndDimension2D GetExclusionForIOs(IOElement ioElement,
        EditorWorkspaceItem ioContainer, PositionAndDimension2D itemSpace)
    {
        var ioType = ioElement.IOElementType;
        var positionTransformToRelativeToContainer = (ioElement as UIElement).TranslatePoint(new Point(0, 0), 
                ioContainer).ToCoordinate2D();
        var sizeAsDimension = ioElement.ToDimension();
        switch (ioType)
        {
            case IOElementType.Input:
                var xPosition = 0;
                var yPosition = positionTransformToRelativeToContainer.Y;
                var width = positionTransformToRelativeToContainer.X + sizeAsDimension.X;
                var height = sizeAsDimension.Y;
                return new PositionAndDimension2D(new Coordinate2D(xPosition, yPosition), new Dimension2D(width, height));
            
            case IOElementType.Output:
                var outXPos = ((XY)positionTransformToRelativeToContainer).X;
                var outYPos = ((XY)positionTransformToRelativeToContainer).Y;
                var itemSpaceDimension = ((XY)itemSpace.Dimension).X;
                var outWidth = itemSpaceDimension - outXPos;
                var outHeight = ((XY)sizeAsDimension).Y;
                return new PositionAndDimension2D(new Coordinate2D(outXPos, outYPos), new Dimension2D(outWidth, outHeight));
        }
        
        // Any other type falls back to the element's own rectangle within the container.
        return new PositionAndDimension2D(positionTransformToRelativeToContainer, sizeAsDimension);
    }
}
