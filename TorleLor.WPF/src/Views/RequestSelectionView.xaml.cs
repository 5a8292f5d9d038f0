/*
 * Raises SwitchToConfiguration when a mouse-button event reaches its handler, so a parent view can
 * move to the configuration screen; ViewModel casts the data context.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for RequestSelectionView.xaml
/// </summary>
public partial class RequestSelectionView : UserControl
{
	public event EventHandler SwitchToConfiguration;

	public SimulationRequestViewModel ViewModel
	{
		// A data context of another type makes this cast throw, while a null one returns null.
		get => (SimulationRequestViewModel)this.DataContext;
	}

	public RequestSelectionView()
	{
		InitializeComponent();
	}

	private void RaiseSwitchToConfigurationHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
	{
		SwitchToConfiguration?.Invoke(this, EventArgs.Empty);
	}
}
