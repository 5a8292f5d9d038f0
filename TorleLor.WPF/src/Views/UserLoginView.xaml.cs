/*
 * Loads the login view's XAML layout and adds nothing else.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views;

/// <summary>
/// Interaction logic for UserLoginView.xaml
/// </summary>
public partial class UserLoginView : UserControl
{
    public UserLoginView()
    {
        InitializeComponent();
    }
}
