/*
 * Immutable value holding an X/Y offset and a scale; Default is offset 50, 50 at scale 1.
 */
namespace SiMon_Common.Models;

public struct ContentPosition(double xOffset, double yOffset, double scale)
{
    public double XOffset { get; } = xOffset;

    public double YOffset { get; } = yOffset;

    public double Scale { get; } = scale;

    public static ContentPosition Default => new ContentPosition(50d, 50d, 1d);

    public override string ToString()
    {
        // Formats as "x, y, scale" using the current culture, so Default prints "50, 50, 1".
        return $"{XOffset}, {YOffset}, {Scale}";
    }
}
