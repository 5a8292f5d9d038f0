/*
 * Turns gestures on the results view into view model commands. Choosing a monitored asset property
 * in the tree updates the property selection. Changing either hide threshold re-runs the
 * greater-than or less-than filter.
 */
using System.Windows;
using System.Windows.Controls;
using TorleLor.Client.Library.ViewModels;
using HandyControl.Data;
using HandyControl.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationResultsCalculationView.xaml
/// </summary>
public partial class SimulationResultsCalculationView : UserControl
{
	public SimulationResultsCalculationView()
	{
		InitializeComponent();
	}

	public SimulationResultsCalculationViewModel ViewModel
	{
		get => (SimulationResultsCalculationViewModel)this.DataContext;
	}

	private async void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
	{
		var newItem = e.NewValue;

		// Selecting any other kind of tree node does nothing.
		if (newItem is MonitoredAssetProperty selectedAssetProperty)
		{
			//Select the property
			var localCommand = ViewModel.UpdatePropertySelectionCommand;

			if (localCommand.CanExecute(selectedAssetProperty))
				await localCommand.ExecuteAsync(selectedAssetProperty);
		}
	}

	private async void HideGreaterThan_ValueChanged(object sender, FunctionEventArgs<double> e)
	{
		// Without a view model, a value change does nothing.
		if (ViewModel == null) return;

		var localCommand = ViewModel.FilterGreaterThanCommand;

		// The new value carried in e is not passed on, and the command always receives true as its
		// argument.
		if (localCommand.CanExecute(true))
			await localCommand.ExecuteAsync(true);
	}

	private async void HideLessThan_ValueChanged(object sender, FunctionEventArgs<double> e)
	{
		if (ViewModel == null) return;

		var localCommand = ViewModel.FilterLessThanCommand;

		// As with the greater-than filter, only true is passed, never the changed value.
		if (localCommand.CanExecute(true))
			await localCommand.ExecuteAsync(true);
	}
}
