/*
 * Code-behind for the about view; its constructor only loads the XAML layout.
 */
using TorleLor.WPF.ViewModels;

using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaktionslogik für AboutView.xaml
    /// </summary>
    public partial class AboutView : UserControl
    {
        public AboutView()
        {
            InitializeComponent();
        }
    }
}
