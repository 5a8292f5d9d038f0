/*
 * Code-behind for the debug target screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for DebugTargetView.xaml
    /// </summary>
    public partial class DebugTargetView : UserControl
    {
        #region Constructor

        public DebugTargetView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
