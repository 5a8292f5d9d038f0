/*
 * Loads the status bar's XAML layout and adds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for StatusBarView.xaml
/// </summary>
public partial class StatusBarView : UserControl
{
    public StatusBarView()
    {
        InitializeComponent();
    }
}
