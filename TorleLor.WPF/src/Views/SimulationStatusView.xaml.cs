/*
 * Loads the run status view's XAML layout, and the markup and bindings handle everything it shows.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationStatusView.xaml
/// </summary>
public partial class SimulationStatusView : UserControl
{
    public SimulationStatusView()
    {
        this.InitializeComponent();
    }
}
