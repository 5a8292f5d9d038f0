/*
 * Settings page whose code-behind loads its markup and handles the control's Loaded event.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Views.Settings;

public partial class Overview : UserControl
{
    public Overview()
    {
        InitializeComponent();
    }

    private void Control_Loaded(object sender, RoutedEventArgs e)
    {
        return;
    }
}
