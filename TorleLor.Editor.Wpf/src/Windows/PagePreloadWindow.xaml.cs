/*
 * Window that only loads its XAML, an empty grid inside a MahApps MetroWindow, with no state or
 * handlers.
 */
using MahApps.Metro.Controls;
using System.ComponentModel;

namespace TorleLor.Editor.Windows
{
    /// <summary>
    /// Interaction logic for PagePreloadWindow.xaml
    /// </summary>
    public partial class PagePreloadWindow : MetroWindow
    {
        public PagePreloadWindow()
        {
            InitializeComponent();
        }
    }
}
