/*
 * Code-behind for the API status view; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaktionslogik für ApiStatusView.xaml
    /// </summary>
    public partial class ApiStatusView : UserControl
    {
        public ApiStatusView()
        {
            InitializeComponent();
        }
    }
}
