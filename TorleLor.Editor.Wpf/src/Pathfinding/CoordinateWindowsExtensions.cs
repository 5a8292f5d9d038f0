using System.Windows;

namespace TorleLor.Editor.Pathfinding;

/// <summary>
/// Defines extensions methods for the <see cref="Coordinate2D"/>
/// </summary>
public static class CoordinateWindowsExtensions
{
    #region Methods

    /// <summary>
    /// Converts the given coordinate to a <see cref="Point"/>.
    /// </summary>
    /// <param name="coordinate">The <see cref="Coordinate2D" /> to convert.</param>
    /// <returns>The converted <see cref="Point"/>.</returns>
    public static Point ToPoint(this Coordinate2D coordinate) => new((double)coordinate.X, (double)coordinate.Y);

    /// <summary>
    /// Converts the given <see cref="Point"/> to a <see cref="Coordinate2D"/>.
    /// </summary>
    /// <param name="point">The <see cref="Point"/> to convert.</param>
    /// <returns>The converted <see cref="Coordinate2D"/>.</returns>
    public static Coordinate2D ToCoordinate2D(this Point point) => new((int)point.X, (int)point.Y);
    #endregion
}
