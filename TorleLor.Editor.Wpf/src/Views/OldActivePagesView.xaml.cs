/*
 * Older tab view whose header template routes mouse presses and context-menu commands (Properties,
 * Export, Clear, Close) to the handlers here; the header's close button and the Close menu item
 * both go to CloseActivePage_Button_Click.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorleLor.Editor.Views
{
    /// <summary>
    /// Interaction logic for OldActivePagesView.xaml
    /// </summary>
    public partial class OldActivePagesView : UserControl
    {
        public OldActivePagesView()
        {
            InitializeComponent();
        }

        #region Events

        /// <summary>
        /// A left press raises both this and the left-button handler below.
        /// </summary>
        private void TabHeaderItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void TabHeaderItem_LeftMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void OpenPagePropertiesFlyout_Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void ExportPage_Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void ClearPage_Button_Click(object sender, RoutedEventArgs e)
        {
        }
        private void CloseActivePage_Button_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
