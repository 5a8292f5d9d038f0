namespace TorleLor.Editor.Controls.Lines;

/// <summary>
///     Specifies a line that is built from multiple Segments
/// </summary>
public interface ISegmentedLine
{
    /// <summary>
    ///     Move all points of all segments by an offset
    /// </summary>
    /// <param name="horizontalOffset"></param>
    /// <param name="verticalOffset"></param>
    void AddOffsetToSegmentPoints(double horizontalOffset, double verticalOffset);
}
