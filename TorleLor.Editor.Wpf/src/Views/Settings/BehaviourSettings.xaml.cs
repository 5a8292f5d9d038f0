/*
 * Settings page that loads its markup and exposes its data context as a
 * WorkspaceSettingsViewModel; the getter throws if the data context is another type.
 */
using System.Windows;
using System.Windows.Controls;
using TorleLor.Editor.ViewModels;

namespace TorleLor.Editor.Views.Settings;

public partial class BehaviourSettings : UserControl
{
    public WorkspaceSettingsViewModel? ViewModel
    {
        get => (WorkspaceSettingsViewModel?)DataContext;
    }
    
    public BehaviourSettings()
    {
        InitializeComponent();
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        return;
    }
}
