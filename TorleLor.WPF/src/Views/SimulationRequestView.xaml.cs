/*
 * Hosts the request screens. A copy request from a child runs the view model's
 * copy-to-other-configurations command, and a child's switch event selects the configuration tab.
 */
using System;
using System.Windows.Controls;

using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationRequestView.xaml
/// </summary>
public partial class SimulationRequestView : UserControl
{
	public SimulationRequestView()
	{
		InitializeComponent();
	}

	private async void CopyModelConfigurationHandler(object sender, ModelConfiguration e)
	{
		if (this.DataContext is not SimulationRequestViewModel viewModel) return;

		var localCommand = viewModel.CopyCurrentModelConfigToOtherConfigsCommand;

		// The same configuration is used both for the CanExecute check and as the command
		// argument.
		if (localCommand.CanExecute(e))
			await localCommand.ExecuteAsync(e);
	}

	private void PickSimulationForStartView_SwitchToConfiguration(object sender, EventArgs e)
	{
		Configuration_TabItem.IsSelected = true;
	}
}
