/*
 * Opens and closes a detail panel for remote definitions by setting the view model's
 * DetailViewIsOpen flag, from a grid double-click and from a close handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for RemoteDefinitionsView.xaml
/// </summary>
public partial class RemoteDefinitionsView : UserControl
{
	public RemoteDefinitionsView()
	{
		InitializeComponent();
	}

	private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
	{
		if (this.DataContext is not RemoteDefinitionsViewModel localViewModel) return;
		// A double-click with no definition selected leaves the panel closed.
		if (localViewModel.SelectedDefinition == null) return;

		localViewModel.DetailViewIsOpen = true;
	}

	private void DetailViewCloseHandler(object sender, RoutedEventArgs e)
	{
		if (this.DataContext is not RemoteDefinitionsViewModel localViewModel) return;

		localViewModel.DetailViewIsOpen = false;
	}
}
