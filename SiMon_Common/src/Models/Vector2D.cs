namespace SiMon_Common.Models;

/// <summary>
/// A movement on a two-dimensional surface.
/// </summary>
public readonly record struct Vector2D(double X, double Y)
{
    /// <summary>
    /// The movement in the opposite direction.
    /// </summary>
    public static Vector2D operator -(Vector2D vector) => new(-vector.X, -vector.Y);
}
