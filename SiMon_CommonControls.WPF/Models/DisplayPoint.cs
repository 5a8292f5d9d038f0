/*
 * Part of the common WPF control library, written from what its callers use. A point of a line
 * that is shown by a marker and can be moved. Point is the position on the line; DisplayX and
 * DisplayY are where the marker is placed, given by the offset function (e.g. centre minus half
 * the marker size). NeighbourPoints are the points before and after it on the line, which
 * snapping guides are built from.
 */
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_CommonControls.WPF.Models;

public partial class DisplayPoint : ObservableObject
{
	private readonly Func<double, double> _OffsetFunction;
	private List<Point> _NeighbourPoints = [];

	public DisplayPoint(Point point, Func<double, double> offsetFunction)
	{
		_OffsetFunction = offsetFunction;
		Point = point;
	}

	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(DisplayX))]
	[NotifyPropertyChangedFor(nameof(DisplayY))]
	public partial Point Point { get; set; }

	/// <summary>
	/// Whether the marker of this point is shown.
	/// </summary>
	[ObservableProperty]
	public partial bool IsVisible { get; set; }

	public double DisplayX => _OffsetFunction(Point.X);

	public double DisplayY => _OffsetFunction(Point.Y);

	/// <summary>
	/// Empty until UpdateNeighbours is called.
	/// </summary>
	public IReadOnlyList<Point> NeighbourPoints => _NeighbourPoints;

	/// <summary>
	/// Replaces the neighbours with a copy of the given points.
	/// </summary>
	public void UpdateNeighbours(IEnumerable<Point> neighbourPoints)
	{
		_NeighbourPoints = neighbourPoints.ToList();
		OnPropertyChanged(nameof(NeighbourPoints));
	}
}
