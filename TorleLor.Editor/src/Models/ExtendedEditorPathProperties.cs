/*
 * Holds the bend points and smart-line flag of an editor path. The constructor copies any given
 * points into its own list, and null yields an empty list.
 */
namespace TorleLor.Editor.Models
{
    public class ExtendedEditorPathProperties
    {
        public List<(double X, double Y)> SegmentPoints { get; } = new List<(double X, double Y)>();

        public ExtendedEditorPathProperties(IEnumerable<(double X, double Y)> points = null)
        {
            if (points != null)
                SegmentPoints.AddRange(points);
        }

        public bool UsesSmartLines { get; set; }
    }
}
