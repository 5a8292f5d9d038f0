/*
 * Exposes its data context as a SimulationDefinitionsViewModel. GetViewModel returns that same
 * object typed as BaseViewModel.
 */
using System.Windows.Controls;

using SiMon_Common.ViewModels;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SimulationDefinitionsView.xaml
/// </summary>
public partial class SimulationDefinitionsView : UserControl
{
	public SimulationDefinitionsView()
	{
		InitializeComponent();
	}

	public SimulationDefinitionsViewModel ViewModel
	{
		get => (SimulationDefinitionsViewModel)this.DataContext;
	}

	public BaseViewModel GetViewModel()
	{
		return ViewModel;
	}
}
