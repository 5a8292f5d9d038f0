/*
 * Double-clicking a recent project in the start-up list loads it through the view model's async
 * LoadRecentProjectCommand. It first checks the data context, the sender and the type of the
 * selected item.
 */
using System.Windows.Controls;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using System.Windows.Input;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for SelectStartUpSimulationView.xaml
/// </summary>
public partial class SelectStartUpSimulationView : UserControl
{
	public SelectStartUpSimulationView()
	{
		InitializeComponent();
	}

	private async void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (DataContext is not StartUpViewModel localModel) return;

		if (sender is not ListBox localListBox) return;

		if (localListBox.SelectedItem is not RecentProject recentProject) return;

		var localCommand = localModel.LoadRecentProjectCommand;

		// Nothing runs when the command reports it cannot execute for this project.
		if (localCommand.CanExecute(recentProject))
			await localCommand.ExecuteAsync(recentProject);
	}
}
