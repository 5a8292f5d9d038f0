/*
 * Code-behind for the pages flyout that turns clicks on tagged elements into page actions. The
 * clicked element's Tag holds a PageAction, which is passed to the view model's
 * ExecutePageActionCommand when the command allows it.
 */
using System.Windows;
using System.Windows.Controls;

using CommunityToolkit.Mvvm.Input;

using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Views.Flyouts
{
    public partial class PagesFlyoutView : UserControl
    {
        public PagesFlyoutView()
        {
            InitializeComponent();
        }

        #region Private Methods

        private void PageActionClickHandler(object sender, RoutedEventArgs e)
        {
            // If any of these checks fails, the click ends without an action, so an element
            // without a PageAction Tag is ignored.
            if (DataContext is not PagesFlyoutViewModel vm) return;
            if (sender is not FrameworkElement element) return;
            if (element.Tag is not PageAction action) return;

            var command = vm.ExecutePageActionCommand;
            if (command.CanExecute(action)) command.Execute(action);
        }

        private void PagesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }

        private void ResetListViewSelection()
        {
            
        }


        #endregion Private Methods
    }
}
