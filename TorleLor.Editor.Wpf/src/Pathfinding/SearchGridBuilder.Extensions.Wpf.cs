/*
 * Extension methods that turn WPF elements, margins, coordinates and dimensions into the
 * pathfinding's integer types and move them between full and downscaled resolution. An element's
 * position comes only from the Left and Top of its Margin, and its size comes from ActualWidth and
 * ActualHeight. Scaling is handed to SearchGridBuilderExtensions.ScaleDown and ScaleUp with a
 * default factor of 3, which matches the downscaled grid. Coordinates pass false as ScaleDown's
 * last argument, while dimensions pass true.
 */
using System;
using System.Windows;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Pathfinding;

namespace TorleLor.Editor.Pathfinding;

public static class SearchGridBuilderExtensionsWpf
{
    /// <summary>
    /// Combines the floored margin position with the floored actual size. For a Left of 10.7 and a
    /// width of 20.9, the result is position 10 and width 20.
    /// </summary>
    public static PositionAndDimension2D ToPositionAndDimension(this FrameworkElement frameworkElement)
    {
        var coordinate = frameworkElement.ToCoordinate();
        var dimension = frameworkElement.ToDimension();

        return new PositionAndDimension2D(coordinate, dimension);
    }

    public static PositionAndDimension2D ToScaledDownVersion(this PositionAndDimension2D positionAndDimension, int scaleFactor = 3)
    {
        var position = positionAndDimension.Position.ToScaledDownCoordinate(scaleFactor);
        var dimension = positionAndDimension.Dimension.ToScaledDownDimension(scaleFactor);

        return new PositionAndDimension2D(position, dimension);
    }
    
    public static Coordinate2D ToCoordinate(this FrameworkElement frameworkElement)
    {
        return frameworkElement.Margin.ToCoordinate();
    }

    /// <summary>
    /// Math.Floor before the cast rounds toward negative infinity, so a Left of -2.5 gives -3
    /// rather than the -2 a plain cast would give.
    /// </summary>
    public static Coordinate2D ToCoordinate(this Thickness thickness)
    {
        return new Coordinate2D((int)Math.Floor(thickness.Left) , (int)Math.Floor(thickness.Top));
    }

    public static Coordinate2D ToScaledDownCoordinate(this FrameworkElement frameworkElement, int scaleFactor = 3)
    {
        return frameworkElement.Margin.ToScaledDownCoordinate(scaleFactor);
    }

    public static Coordinate2D ToScaledDownCoordinate(this Thickness thickness, int scaleFactor = 3)
    {
        return new Coordinate2D(SearchGridBuilderExtensions.ScaleDown(thickness.Left, scaleFactor, false),
            SearchGridBuilderExtensions.ScaleDown(thickness.Top, scaleFactor, false));
    }

    public static Coordinate2D ToScaledDownCoordinate(this Coordinate2D position, int scaleFactor = 3)
    {
        return new Coordinate2D(SearchGridBuilderExtensions.ScaleDown(position.X, scaleFactor, false),
            SearchGridBuilderExtensions.ScaleDown(position.Y, scaleFactor, false));
    }

    public static Coordinate2D ToScaledUpCoordinate(this FrameworkElement frameworkElement, int scaleFactor = 3)
    {
        return frameworkElement.Margin.ToScaledUpCoordinate(scaleFactor);
    }

    /// <summary>
    /// Each axis is scaled separately. ScaleDimension tells ScaleUp which axis it is handling, and
    /// position defaults to TopLeft.
    /// </summary>
    public static Coordinate2D ToScaledUpCoordinate(this Thickness thickness, int scaleFactor = 3,
        ScaleUpPosition position = ScaleUpPosition.TopLeft)
    {
        return new Coordinate2D(SearchGridBuilderExtensions.ScaleUp(thickness.Left, scaleFactor,
                ScaleDimension.X, position),
            SearchGridBuilderExtensions.ScaleUp(thickness.Top, scaleFactor,
                ScaleDimension.Y, position));
    }

    public static Coordinate2D ToScaledUpCoordinate(this Coordinate2D coordinate,
        int scaleFactor = 3,
        ScaleUpPosition position = ScaleUpPosition.TopLeft)
    {
        return new Coordinate2D(SearchGridBuilderExtensions.ScaleUp(coordinate.X, scaleFactor
                , ScaleDimension.X, position),
            SearchGridBuilderExtensions.ScaleUp(coordinate.Y, scaleFactor,
                ScaleDimension.Y, position));
    }

    /// <summary>
    /// With roundUp false the size is floored, and with true it is rounded up, so an ActualWidth of
    /// 10.2 gives 10 or 11.
    /// </summary>
    public static Dimension2D ToDimension(this FrameworkElement frameworkElement, bool roundUp = false)
    {
        if (roundUp)
            return new Dimension2D((int)Math.Ceiling(frameworkElement.ActualWidth),
                (int)Math.Ceiling(frameworkElement.ActualHeight));

        return new Dimension2D((int)Math.Floor(frameworkElement.ActualWidth),
            (int)Math.Floor(frameworkElement.ActualHeight));
    }

    /// <summary>
    /// Unlike ToDimension, this passes the unrounded actual size straight to ScaleDown.
    /// </summary>
    public static Dimension2D ToScaledDownDimension(this FrameworkElement frameworkElement, int scaleFactor = 3)
    {
        return new Dimension2D(SearchGridBuilderExtensions.ScaleDown(frameworkElement.ActualWidth, scaleFactor, true),
            SearchGridBuilderExtensions.ScaleDown(frameworkElement.ActualHeight, scaleFactor, true));
    }

    public static Dimension2D ToScaledDownDimension(this Dimension2D dimension, int scaleFactor = 3)
    {
        return new Dimension2D(SearchGridBuilderExtensions.ScaleDown(dimension.X, scaleFactor, true),
            SearchGridBuilderExtensions.ScaleDown(dimension.Y, scaleFactor, true));
    }
}
