/*
 * Host view for modal dialogs. It swallows mouse-down events on its border, and it resets logical
 * focus to itself whenever its visibility changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TorleLor.Client.Library.ViewModels;

namespace TorleLor.WPF.Views
{
    /// <summary>
    /// Interaction logic for ModalDialogControllerView.xaml
    /// </summary>
    public partial class ModalDialogControllerView : UserControl
    {
        #region Constructor

        public ModalDialogControllerView()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //required to cancel any underlying mouse down events behind the modal popup
            e.Handled = true;
        }

        #endregion Constructor

        #region Focus Fix

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clears focus first so that setting it back to this control counts as a change.
            FocusManager.SetFocusedElement(this, null);
            // Blocks the UI thread for 50 ms between clearing and restoring focus.
            System.Threading.Thread.Sleep(50);
            FocusManager.SetFocusedElement(this, this);
        }
        #endregion Focus Fix
    }
}
