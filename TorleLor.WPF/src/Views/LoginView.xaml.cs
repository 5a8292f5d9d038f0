/*
 * Code-behind for the login screen. It only loads its XAML-defined layout through
 * InitializeComponent and adds no logic.
 */
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : UserControl
    {
        #region Constructor

        public LoginView()
        {
            InitializeComponent();
        }

        #endregion Constructor
    }
}
