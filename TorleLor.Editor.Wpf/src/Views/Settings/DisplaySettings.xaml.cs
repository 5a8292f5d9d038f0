/*
 * Settings page that loads its markup and exposes its data context as a
 * WorkspaceSettingsViewModel; any other data context type makes that getter throw.
 */
using System.Windows;
using System.Windows.Controls;
using TorleLor.Editor.ViewModels;

namespace TorleLor.Editor.Views.Settings;

public partial class DisplaySettings : UserControl
{
    public WorkspaceSettingsViewModel? ViewModel
    {
        get => (WorkspaceSettingsViewModel?)DataContext;
    }
    
    public DisplaySettings()
    {
        InitializeComponent();
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        return;
    }
}
