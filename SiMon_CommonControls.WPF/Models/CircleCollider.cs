/*
 * Part of the common WPF control library, written from what its callers use. A circle given by its
 * centre and radius, used to test what a round tool such as the eraser touches.
 */
using SiMon_Common.Models;

namespace SiMon_CommonControls.WPF.Models;

public class CircleCollider : Collider
{
	public CircleCollider(double positionX, double positionY, double radius)
	{
		PositionX = positionX;
		PositionY = positionY;
		Radius = radius;
	}

	/// <summary>
	/// X of the centre.
	/// </summary>
	public override double PositionX { get; }

	/// <summary>
	/// Y of the centre.
	/// </summary>
	public override double PositionY { get; }

	public double Radius { get; }

	public override string ToString() => $"({PositionX}, {PositionY}), radius {Radius}";
}
