/*
 * Side panel where double-clicking the list box runs the view model's OpenSelectedPageCommand.
 */
using System.Windows.Controls;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Views.Flyouts;

public partial class ItemLimitFlyoutView : UserControl
{
    public ItemLimitFlyoutView()
    {
        InitializeComponent();
    }

    private void ItemLimitListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        // Without an ItemLimitFlyoutViewModel as data context, nothing happens; the command takes
        // no parameter, so null goes to CanExecute and Execute.
        if (DataContext is not ItemLimitFlyoutViewModel viewModel) return;
        IRelayCommand command = viewModel.OpenSelectedPageCommand;
        if(command.CanExecute(null))
            command.Execute(null);

    }
}
