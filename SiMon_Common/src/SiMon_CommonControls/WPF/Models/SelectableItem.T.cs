/*
 * Wraps a fixed item with observable selection, display text and order number, so lists can bind
 * to and re-sort their entries.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_CommonControls.WPF.Models;

public partial class SelectableItem<T>(T item, string identifier, bool isSelected = false, int orderID = 0)
	: ObservableObject
{
	public T Item { get; } = item;

	[ObservableProperty]
	private bool _IsSelected = isSelected;

	[ObservableProperty]
	private string _DisplayIdentifier = identifier;

	[ObservableProperty]
	private int _OrderID = orderID;
}
