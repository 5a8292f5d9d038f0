/*
 * Wraps a single remove-line button and re-raises its click as this control's Click event, passing
 * the inner Button as sender rather than this control.
 */
using TorleLor.Editor.Controls.Base;
using System.Windows;
using System.Windows.Controls;


namespace TorleLor.Editor.Controls.Lines
{ 
    public partial class EditorLineCloseButton : EditorItemBase
    {
        public EditorLineCloseButton()
        {
            InitializeComponent();
        }
        

        private void Button_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            Click?.Invoke(sender, e);
        }


        #region "Click"
        public event RoutedEventHandler Click;
        #endregion
    }
}
