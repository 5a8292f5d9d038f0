/*
 * Horizontal and vertical change reported when a drag completes; both values are read-only.
 */
namespace TorleLor.Editor.Events.Arguments;

public class DraggingCompletedEventArgs(double horizontalChange, double verticalChange)
{
    public double HorizontalChange { get; } = horizontalChange;
    public double VerticalChange { get; } = verticalChange;
}
