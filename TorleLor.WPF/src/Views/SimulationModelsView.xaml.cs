/*
 * Code-behind for the simulation models view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationModelsView.xaml
/// </summary>
public partial class SimulationModelsView : UserControl
{
	public SimulationModelsView()
	{
		InitializeComponent();
	}
}
