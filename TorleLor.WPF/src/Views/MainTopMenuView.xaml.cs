/*
 * Code-behind for the main top menu. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for MainTopMenuView.xaml
    /// </summary>
    public partial class MainTopMenuView : UserControl
    {
        #region Constructor

        public MainTopMenuView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
