/*
 * Main application window; once its native handle exists, it attaches TitlelessWindow.HookProc to
 * the window's Win32 message handling.
 */
using SiMon_CommonControls.WPF.Utility;

using System;
using System.Windows;
using System.Windows.Interop;

using WpfApplication = System.Windows.Application;

namespace TorleLor.WPF
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MahApps.Metro.Controls.MetroWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            var source = (HwndSource)PresentationSource.FromVisual(this);
            source.AddHook(TitlelessWindow.HookProc);
        }


    }

}
