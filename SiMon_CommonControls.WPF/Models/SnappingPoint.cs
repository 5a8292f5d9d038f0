/*
 * Part of the common WPF control library, written from what its callers use. A snapping guide: a
 * cross through Point whose horizontal arm reaches Left and Right from it and whose vertical arm
 * reaches Up and Down (Down towards larger Y). A dragged point close enough to an arm snaps onto
 * it; close to both arms it snaps onto Point itself.
 */
using System.Windows;
using System.Windows.Media;

namespace SiMon_CommonControls.WPF.Models;

public class SnappingPoint
{
	public SnappingPoint(Point point, double left, double up, double right, double down)
	{
		Point = point;
		Left = left;
		Up = up;
		Right = right;
		Down = down;

		var geometry = new GeometryGroup();
		geometry.Children.Add(new LineGeometry(new Point(point.X - left, point.Y), new Point(point.X + right, point.Y)));
		geometry.Children.Add(new LineGeometry(new Point(point.X, point.Y - up), new Point(point.X, point.Y + down)));
		geometry.Freeze();
		Geometry = geometry;
	}

	public Point Point { get; }
	public double Left { get; }
	public double Up { get; }
	public double Right { get; }
	public double Down { get; }

	/// <summary>
	/// The two arms of the guide, for drawing it.
	/// </summary>
	public Geometry Geometry { get; }

	/// <summary>
	/// Tests whether currentPoint lies within snappingDistance of an arm (and within the arm's
	/// reach along it). For the guide at (100,100) with arms of 25 and a distance of 7.5, the point
	/// (110,104) snaps to (110,100) with Vertical, (103,120) to (100,120) with Horizontal, and
	/// (103,104) to (100,100) with Both. Otherwise false is returned with currentPoint and None.
	/// </summary>
	public bool CanSnap(Point currentPoint, out Point snappedPoint, out SnappingDirection direction, double snappingDistance)
	{
		bool nearHorizontalArm = Math.Abs(currentPoint.Y - Point.Y) <= snappingDistance
			&& currentPoint.X >= Point.X - Left
			&& currentPoint.X <= Point.X + Right;

		bool nearVerticalArm = Math.Abs(currentPoint.X - Point.X) <= snappingDistance
			&& currentPoint.Y >= Point.Y - Up
			&& currentPoint.Y <= Point.Y + Down;

		if (nearHorizontalArm && nearVerticalArm)
		{
			snappedPoint = Point;
			direction = SnappingDirection.Both;
			return true;
		}

		if (nearHorizontalArm)
		{
			snappedPoint = new Point(currentPoint.X, Point.Y);
			direction = SnappingDirection.Vertical;
			return true;
		}

		if (nearVerticalArm)
		{
			snappedPoint = new Point(Point.X, currentPoint.Y);
			direction = SnappingDirection.Horizontal;
			return true;
		}

		snappedPoint = currentPoint;
		direction = SnappingDirection.None;
		return false;
	}
}
