/*
 * Menu shown on a line. Each button's private handler either updates UseSmartLines and raises
 * SmartLinePreferenceChanged, or re-raises the click as Toggle or Close with this menu as sender.
 * CanToggleActivity and IsActive are set from outside and only steer the XAML: the first shows the
 * toggle button, and the second switches its text between Activate and Deactivate.
 */
using TorleLor.Editor.Controls.Base;
using System;
using System.Windows;
using System.Windows.Controls;


namespace TorleLor.Editor.Controls.Lines
{
    public partial class EditorLineMenu : EditorItemBase
    {
        public event RoutedEventHandler? Toggle;
        public event RoutedEventHandler? Close;
        public event EventHandler<bool>? SmartLinePreferenceChanged;


        public EditorLineMenu()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Raises the event on every click, even when UseSmartLines was already true, and passes
        /// the value just stored.
        /// </summary>
        private void SetSmartLineButton_Click(object sender, RoutedEventArgs e)
        {
            UseSmartLines = true;
            SmartLinePreferenceChanged?.Invoke(this, UseSmartLines);
        }

        private void SetStaightLineButton_Click(object sender, RoutedEventArgs e)
        {
            UseSmartLines = false;
            SmartLinePreferenceChanged?.Invoke(this, UseSmartLines);
        }

        private void ToggleActivityButton_Click(object sender, RoutedEventArgs e)
        {
            Toggle?.Invoke(this, e);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close?.Invoke(this, e);
        }
        /// <summary>
        /// Defaults to false, which keeps the toggle button collapsed until it is set to true.
        /// </summary>
        public bool CanToggleActivity
        {
            get { return (bool)GetValue(CanToggleActivityProperty); }
            set { SetValue(CanToggleActivityProperty, value); }
        }


        public static readonly DependencyProperty CanToggleActivityProperty =
            DependencyProperty.Register("CanToggleActivity", typeof(bool), typeof(EditorLineMenu), new PropertyMetadata(false, CanToggleActivityPropertyChanged));


        private static void CanToggleActivityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Drives the toggle button's label for display only; clicking that button does not change
        /// this value here.
        /// </summary>
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }


        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register("IsActive", typeof(bool), typeof(EditorLineMenu), new PropertyMetadata(false, IsActivePropertyChanged));


        private static void IsActivePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        /// <summary>
        /// Defaults to true, so a new menu reports smart lines until the Straight button is
        /// pressed.
        /// </summary>
        public bool UseSmartLines
        {
            get { return (bool)GetValue(UseSmartLinesProperty); }
            set { SetValue(UseSmartLinesProperty, value); }
        }


        public static readonly DependencyProperty UseSmartLinesProperty =
            DependencyProperty.Register(nameof(UseSmartLines), typeof(bool), typeof(EditorLineMenu), new PropertyMetadata(true, UseSmartLinesPropertyChanged));


        private static void UseSmartLinesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is EditorLineMenu control && e.NewValue is bool newValue)
            {
            }
        }
    }
}
