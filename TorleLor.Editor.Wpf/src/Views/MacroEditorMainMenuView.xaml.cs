/*
 * Main menu control whose only behaviour is sending flyout requests over a messenger that the host
 * supplies through the ControlMessenger dependency property. OpenNavigationFlyout wraps the chosen
 * flyout type in an OpenEditorItemFlyoutMessage and sends it, so whichever recipient registered
 * for that message on the same messenger opens the menu. IsSideMenuOpen and HasFullAccess are
 * bindable flags that default to false.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Views
{
    /// <summary>
    /// Interaction logic for MacroEditorMainMenuView.xaml
    /// </summary>
    public partial class MacroEditorMainMenuView : UserControl
    {
        public MacroEditorMainMenuView()
        {
            InitializeComponent();
        }

        #region Events

        #region Button Events
        /// <summary>
        /// ControlMessenger must be set before this runs, since its default is null and it is
        /// dereferenced directly; when no recipient is registered, the send has no effect.
        /// </summary>
        private void OpenNavigationFlyout(Enums.Flyout.EditorItemFlyoutMenuType choice)
        {
            // Open side menu
            ControlMessenger.Send<OpenEditorItemFlyoutMessage>(new OpenEditorItemFlyoutMessage(choice, true));
        }
        #endregion


        #region Dependancy Properties

        #region IsSideMenuOpen
        public bool IsSideMenuOpen 
        { 
            get => (bool)GetValue(IsSideMenuOpenProperty);
            set => SetValue(IsSideMenuOpenProperty, value);
        }
        /// <summary>
        /// Registered under the same name as the CLR property so XAML bindings resolve it; the
        /// change callback fires only on real changes, so assigning the default false raises
        /// nothing.
        /// </summary>
        public static readonly DependencyProperty IsSideMenuOpenProperty =
            DependencyProperty.Register("IsSideMenuOpen", typeof(bool), typeof(MacroEditorMainMenuView), new PropertyMetadata(false, new PropertyChangedCallback(IsSideMenuOpenPropertyChanged)));
        private static void IsSideMenuOpenPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MacroEditorMainMenuView view && e.NewValue is bool NewValue)
            {
            }
        }
        #endregion

        #region HasFullAccess
        public bool HasFullAccess
        {
            get => (bool)GetValue(HasFullAccessProperty);
            set => SetValue(HasFullAccessProperty, value);
        }
        public static readonly DependencyProperty HasFullAccessProperty =
            DependencyProperty.Register("HasFullAccess", typeof(bool), typeof(MacroEditorMainMenuView), new PropertyMetadata(false, new PropertyChangedCallback(HasFullAccessPropertyChanged)));
        private static void HasFullAccessPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MacroEditorMainMenuView view && e.NewValue is bool NewValue)
            {
            }
        }
        #endregion
        #region ControlMessenger
        public IMessenger ControlMessenger
        {
            get => (IMessenger)GetValue(ControlMessengerProperty);
            set => SetValue(ControlMessengerProperty, value);
        }
        /// <summary>
        /// Default is null, so the host must bind or assign a messenger, and flyout recipients must
        /// register on that same instance to receive the messages.
        /// </summary>
        public static readonly DependencyProperty ControlMessengerProperty =
            DependencyProperty.Register("ControlMessenger", typeof(IMessenger), typeof(MacroEditorMainMenuView), new PropertyMetadata(null, new PropertyChangedCallback(ControlMessengerPropertyChanged)));
        private static void ControlMessengerPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MacroEditorMainMenuView View && e.NewValue is IMessenger Messenger)
            {
            }
        }
        #endregion

        #endregion


        #endregion
    }
}
