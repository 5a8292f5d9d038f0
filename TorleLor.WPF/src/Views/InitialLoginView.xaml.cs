/*
 * Code-behind for the initial login screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for InitialLoginView.xaml
    /// </summary>
    public partial class InitialLoginView : UserControl
    {
        #region Constructor

        public InitialLoginView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
