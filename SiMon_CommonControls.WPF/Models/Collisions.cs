/*
 * Part of the common WPF control library, written from what its callers use. Overlap tests
 * between simple shapes.
 */
using System.Windows;

namespace SiMon_CommonControls.WPF.Models;

public static class Collisions
{
	/// <summary>
	/// True when the rectangle and the circle overlap or touch. The point of the rectangle nearest
	/// to the circle's centre is compared with the radius; a centre inside the rectangle is its
	/// own nearest point. For example, the rectangle (0,0)-(10,10) and a circle at (13,5) with
	/// radius 3 touch at (10,5).
	/// </summary>
	public static bool RectCircle(Rect rect, CircleCollider circle)
	{
		if (rect.IsEmpty) return false;

		double nearestX = Math.Clamp(circle.PositionX, rect.Left, rect.Right);
		double nearestY = Math.Clamp(circle.PositionY, rect.Top, rect.Bottom);

		double distanceX = circle.PositionX - nearestX;
		double distanceY = circle.PositionY - nearestY;

		return distanceX * distanceX + distanceY * distanceY <= circle.Radius * circle.Radius;
	}
}
