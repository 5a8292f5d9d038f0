using SiMon_Common.Models;
using System.Windows;

namespace TorleLor.WPF.Views.Windows
{
    /// <summary>
    /// Tells the user which version is installed and which one is available.
    /// </summary>
    public partial class NewSimuationVersionWindow : Window
    {
        public NewSimuationVersionWindow(VersionUpdate versionUpdate)
        {
            InitializeComponent();
            DataContext = versionUpdate;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
