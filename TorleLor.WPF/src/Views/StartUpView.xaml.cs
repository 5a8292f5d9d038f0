/*
 * Loads the start-up view's layout and attaches a Loaded handler that detaches itself on first
 * load, so it runs at most once.
 */
using TorleLor.Client.Library.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for StartUpView.xaml
/// </summary>
public partial class StartUpView : UserControl
{
    public StartUpView()
    {
        InitializeComponent();
        Loaded += StartUpView_Loaded;
    }

    private void StartUpView_Loaded(object sender, RoutedEventArgs e)
    {
        Loaded -= StartUpView_Loaded;
    }
}
