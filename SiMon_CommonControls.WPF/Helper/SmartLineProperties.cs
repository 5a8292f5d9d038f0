/*
 * Part of the common WPF control library, written from what its callers use. One leg of a drawn
 * line as a polyline from Start to End. PathSegment continues a path figure that is already at
 * Start; Geometry is the leg on its own, e.g. for its collider.
 */
using System.Windows;
using System.Windows.Media;

namespace SiMon_CommonControls.WPF.Helper;

public class SmartLineProperties
{
	/// <summary>
	/// Points are the corners of the leg in order, Start first and End last; at least two.
	/// </summary>
	public SmartLineProperties(IReadOnlyList<Point> points)
	{
		Points = points;

		var segment = new PolyLineSegment(points.Skip(1), true);
		segment.Freeze();
		PathSegment = segment;

		var figure = new PathFigure(points[0], [segment], false);
		var geometry = new PathGeometry([figure]);
		geometry.Freeze();
		Geometry = geometry;
	}

	public IReadOnlyList<Point> Points { get; }

	public Point Start => Points[0];

	public Point End => Points[^1];

	public PathSegment PathSegment { get; }

	public Geometry Geometry { get; }
}
