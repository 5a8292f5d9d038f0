/*
 * Lists simulations for selection. Once the control is loaded, it scrolls the already selected
 * definition into view. A mouse-button event on the list runs the view model's async
 * select-and-load command for the chosen SimulationInfo.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SelectSimulationView.xaml
/// </summary>
public partial class SelectSimulationView : UserControl
{
	public SelectSimulationView()
	{
		InitializeComponent();

		this.Loaded += SelectSimulationView_Loaded;
	}

	private void SelectSimulationView_Loaded(object sender, RoutedEventArgs e)
	{
		var localDefinition = ViewModel.SelectedDefinition;

		// With no selected definition there is nothing to scroll to.
		if (localDefinition == null) return;

		Simulation_ListBox.ScrollIntoView(localDefinition);
	}

	public SelectSimulationViewModel ViewModel
	{
		get => (SelectSimulationViewModel)this.DataContext;
	}

	private async void RaiseSwitchToConfigurationHandler(object sender, MouseButtonEventArgs e)
	{
		if (sender is not ListBox localSender) return;

		var temporary = localSender.SelectedItem;
		// Events with no selection, or with an item that is not a SimulationInfo, do nothing.
		if (temporary is not SimulationInfo localSimulation) return;

		var localCommand = ViewModel.SelectAndLoadSimulationCommand;

		// A command that reports it cannot run for this simulation is skipped; because the handler
		// is async void, exceptions from the command are not caught here.
		if (localCommand.CanExecute(localSimulation))
			await localCommand.ExecuteAsync(localSimulation);
	}
}
