/*
 * Part of the common WPF control library, written from what its callers use. Builds the legs of
 * connection lines and measures along them. A smart leg runs in horizontal and vertical pieces
 * only: out of its start horizontally to the middle between both X values, vertically to the end's
 * Y, and horizontally into the end. A straight leg is the direct line. Length, position and
 * nearest point work on any leg's polyline.
 */
using System.Windows;

namespace SiMon_CommonControls.WPF.Helper;

public class SmartLineBuilder
{
	/// <summary>
	/// From (0,0) to (100,40) the corners are (50,0) and (50,40). A leg that is already
	/// horizontal or vertical stays one straight piece.
	/// </summary>
	public SmartLineProperties BuildSmartLine(Point start, Point end)
	{
		if (start.X == end.X || start.Y == end.Y)
			return CreateStraightPathProperties(start, end);

		double middleX = start.X + (end.X - start.X) / 2;
		var points = new List<Point>
		{
			start,
			new Point(middleX, start.Y),
			new Point(middleX, end.Y),
			end
		};
		return new SmartLineProperties(points);
	}

	public static SmartLineProperties CreateStraightPathProperties(Point start, Point end)
	{
		return new SmartLineProperties([start, end]);
	}

	/// <summary>
	/// Sum of the lengths of the leg's pieces.
	/// </summary>
	public static double GetLineLength(SmartLineProperties properties)
	{
		double length = 0;
		var points = properties.Points;
		for (int i = 1; i < points.Count; i++)
			length += (points[i] - points[i - 1]).Length;

		return length;
	}

	/// <summary>
	/// The point reached after the given fraction (0 to 1) of the leg's length, e.g. 0.5 is the
	/// middle of the leg measured along its pieces. Values outside 0 to 1 are clamped.
	/// </summary>
	public static Point GetLinePosition(SmartLineProperties properties, double percentAlong)
	{
		double fraction = Math.Clamp(percentAlong, 0, 1);
		return GetPointAtDistance(properties, GetLineLength(properties) * fraction);
	}

	/// <summary>
	/// The point on the leg nearest to the given point. With return_offset the result keeps at
	/// least that distance (along the leg) from both ends of the leg, as long as the leg is longer
	/// than twice the offset, so a point added there does not lie on an existing corner point.
	/// </summary>
	public static Point FindNearestPoint(SmartLineProperties properties, Point point, double return_offset = 0)
	{
		var points = properties.Points;
		double bestDistanceSquared = double.MaxValue;
		double bestDistanceAlong = 0;
		double travelled = 0;

		for (int i = 1; i < points.Count; i++)
		{
			Point pieceStart = points[i - 1];
			Vector piece = points[i] - pieceStart;
			double pieceLength = piece.Length;

			// Projection of the point onto the piece, limited to the piece itself.
			double t = pieceLength == 0 ? 0 : Math.Clamp(Vector.Multiply(point - pieceStart, piece) / (pieceLength * pieceLength), 0, 1);
			Point candidate = pieceStart + piece * t;
			double distanceSquared = (point - candidate).LengthSquared;

			if (distanceSquared < bestDistanceSquared)
			{
				bestDistanceSquared = distanceSquared;
				bestDistanceAlong = travelled + pieceLength * t;
			}

			travelled += pieceLength;
		}

		if (return_offset > 0 && travelled > 2 * return_offset)
			bestDistanceAlong = Math.Clamp(bestDistanceAlong, return_offset, travelled - return_offset);

		return GetPointAtDistance(properties, bestDistanceAlong);
	}

	private static Point GetPointAtDistance(SmartLineProperties properties, double distance)
	{
		var points = properties.Points;
		double remaining = distance;

		for (int i = 1; i < points.Count; i++)
		{
			Vector piece = points[i] - points[i - 1];
			double pieceLength = piece.Length;
			if (remaining <= pieceLength)
				return pieceLength == 0 ? points[i - 1] : points[i - 1] + piece * (remaining / pieceLength);

			remaining -= pieceLength;
		}

		return properties.End;
	}
}
