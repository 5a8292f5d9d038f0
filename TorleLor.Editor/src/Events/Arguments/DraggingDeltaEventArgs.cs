/*
 * Horizontal and vertical change reported for one drag step; both values are read-only.
 */
namespace TorleLor.Editor.Events.Arguments;

public class DraggingDeltaEventArgs(double horizontalChange, double verticalChange)
{
    public double HorizontalChange { get; } = horizontalChange;
    public double VerticalChange { get; } = verticalChange;
}
