/*
 * Code-behind for the configuration manager view; it loads the XAML layout, and its list-item
 * double-click handler takes no action.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaktionslogik für ConfigurationManagerView.xaml
    /// </summary>
    public partial class ConfigurationManagerView : UserControl
    {
        public ConfigurationManagerView()
        {
            InitializeComponent();
        }

        private void ListViewItem_DoubleClicked(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
