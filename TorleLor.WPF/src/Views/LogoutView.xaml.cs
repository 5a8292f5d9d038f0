/*
 * Code-behind for the logout screen. When the data context becomes a UserLoginViewModel, it copies
 * the signed-in user name into the Gravatar control's Id.
 */
using TorleLor.Client.Library.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for LogoutView.xaml
    /// </summary>
    public partial class LogoutView : UserControl
    {
        #region Constructor

        public LogoutView()
        {
            InitializeComponent();
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //ensure the gravatar id is set when the data context changes
            if (DataContext is not UserLoginViewModel vm)
                return;

            // The user name is passed unchanged as the id. Other data contexts return early and
            // leave the previous Id in place.
            string gravatarId = vm.SignedInUserName; 
            Gravatar.Id = gravatarId;
        }


        #endregion Constructor

    }
}
