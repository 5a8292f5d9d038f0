/*
 * Code-behind for the help screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for HelpView.xaml
    /// </summary>
    public partial class HelpView : UserControl
    {
        #region Constructor

        public HelpView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
