/*
 * Part of the common WPF control library, written from what its callers use. The hit area of one
 * piece of a drawn path: its geometry, which a view draws (e.g. as a wide transparent stroke) so
 * that clicks on it can be told apart by the collider's Tag.
 */
using System.Windows.Media;
using SiMon_Common.Models;

namespace SiMon_CommonControls.WPF.Models;

public class PathCollider : Collider
{
	public PathCollider(Geometry geometry)
	{
		Geometry = geometry;
	}

	public Geometry Geometry { get; }

	/// <summary>
	/// Left edge of the geometry's bounds; 0 for an empty geometry.
	/// </summary>
	public override double PositionX => Geometry.Bounds.IsEmpty ? 0 : Geometry.Bounds.X;

	/// <summary>
	/// Top edge of the geometry's bounds; 0 for an empty geometry.
	/// </summary>
	public override double PositionY => Geometry.Bounds.IsEmpty ? 0 : Geometry.Bounds.Y;
}
