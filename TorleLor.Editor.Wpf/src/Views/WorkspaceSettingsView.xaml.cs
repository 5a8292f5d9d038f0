/*
 * Shows workspace settings for a view model passed to the constructor and set as DataContext. The
 * model's IsActive flag is switched on when the control loads and off when it unloads, so it is
 * active only while the view is shown.
 */
using TorleLor.Editor.ViewModels;

using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Views
{
    /// <summary>
    /// Interaction logic for WorkspaceSettingsView.xaml
    /// </summary>
    public partial class WorkspaceSettingsView : UserControl
    {
        public WorkspaceSettingsViewModel ViewModel => (WorkspaceSettingsViewModel)DataContext;

        public WorkspaceSettingsView(WorkspaceSettingsViewModel vm)
        {
            InitializeComponent();
            DataContext = vm;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            ViewModel.IsActive = true;
        }

        private void Control_Unloaded(object sender, RoutedEventArgs e)
        {
            ViewModel.IsActive = false;
        }
    }
}
