namespace SiMon_Common.Models;

/// <summary>
/// A position on a two-dimensional surface.
/// </summary>
public record Point2D(double X, double Y)
{
    public static explicit operator Point2D((double X, double Y) position) => new(position.X, position.Y);
}
