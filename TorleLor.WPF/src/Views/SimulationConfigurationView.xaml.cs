/*
 * Code-behind for the configuration screen. It forwards copy requests as CopyConfigToOthers, opens
 * a split button's drop-down on click, resizes the map column as the map opens or closes, and asks
 * the view model to select a model when a macro item is double-clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using HandyControl.Controls;

using TorleLor.Client.Library.Models;
using TorleLor.WPF.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationConfigurationView.xaml
/// </summary>
public partial class SimulationConfigurationView : UserControl
{
	public event EventHandler<ModelConfiguration> CopyConfigToOthers;
	public SimulationConfigurationView()
	{
		InitializeComponent();
	}

	private void CopyModelConfigurationHandler(object sender, ModelConfiguration e)
	{
		CopyConfigToOthers?.Invoke(sender, e);
	}

	private void SplitButton_Click(object sender, RoutedEventArgs e)
	{
		if (sender is not SplitButton local) return;
		local.IsDropDownOpen = true;
	}

	private void MapsControl_MapClosed(object sender, EventArgs e)
	{
		// An Auto width shrinks the column to its content when the map closes, while opening the
		// map gives it four star shares of the remaining width.
		this.MapColumn.Width = new GridLength(0, GridUnitType.Auto);
	}

	private void MapsControl_MapOpened(object sender, EventArgs e)
	{
		this.MapColumn.Width = new GridLength(4, GridUnitType.Star);
	}

	private void ReadOnlyEditorControl_MacroItemDoubleClicked(string macroItemIdentifier)
	{
		if (DataContext is not SimulationConfigurationWpfViewModel localViewModel) return;

		localViewModel.TrySelectModelByIdentifier(macroItemIdentifier);
	}
}
