/*
 * Base for editor connection lines. It tracks one clsMacro through MacroInstance and copies its
 * istAktiv value into IsActive. From that it derives ShowDeactivatedMacro and LineStrokeColor,
 * which subclass XAML binds to. Menu actions arrive as protected click handlers: removing a line
 * raises Close, and toggling sends a ToggleMacroIsActiveMessage rather than changing the macro
 * directly. IsActive only follows once the macro raises PropertyChanged. The hit tests are virtual
 * and return false here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TorleLor.Editor.Models;
using System.Windows.Controls.Primitives;
using TorleLor.Editor.Interfaces;
using SiMon_CommonControls.WPF.Models;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Editor.Controls.Base;
using SiMon_Classes;
using TorleLor.Editor.Events.Arguments;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Messages;


namespace TorleLor.Editor.Controls.Lines
{
    public partial class EditorLine : EditorItemBase, IConnectionEditorItem
    {
        #region "Construction + Destruction"
        /// <summary>
        /// The field is assigned directly, which skips the generated setter's notification, so the
        /// change is announced by hand.
        /// </summary>
        protected EditorLine()
        {
            _LineStrokeColor = IdleStrokeBrush;
            OnPropertyChanged(nameof(LineStrokeColor));
        }
        #endregion


        #region "Observables"
        [ObservableProperty]
        private bool _IsMenuVisible;

        [ObservableProperty]
        private SolidColorBrush _LineStrokeColor;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowDeactivatedMacro))]
        private bool _IsActivityVisible;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowDeactivatedMacro))]
        private bool _IsActive;

        /// <summary>
        /// True only when a macro is attached and inactive. For example, IsActivityVisible true and
        /// IsActive false gives true, while with no macro it is false whatever IsActive holds. Both
        /// inputs carry NotifyPropertyChangedFor, so bindings refresh when either one changes.
        /// </summary>
        public bool ShowDeactivatedMacro
        {
            get => IsActivityVisible && !IsActive;
        }
        #endregion


        #region "Events"
        public event EventHandler<EditorPathPropertiesUpdatedEventArgs>? PropertiesUpdated;
        public event RoutedEventHandler? Close;
        #endregion


        #region "Methods"
        public virtual bool IsHitByPoint(System.Windows.Point hitTestPoint)
        {
            return false;
        }

        public virtual bool IsHitByCircle(CircleCollider collisionItem)
        {
            return false;
        }

        public virtual bool IsHitByRect(Rect collisionItem)
        {
            return false;
        }
        #endregion


        #region "Internal"
        /// <summary>
        /// Replaces a null argument with a fresh RoutedEventArgs so Close handlers never receive
        /// null.
        /// </summary>
        protected void CloseLine(RoutedEventArgs e = null)
        {
            if (e is null)
                e = new RoutedEventArgs();

            Close?.Invoke(this, e);
        }

        protected void RaisePropertiesUpdated(ExtendedEditorPathProperties properties)
        {
            PropertiesUpdated?.Invoke(this, new EditorPathPropertiesUpdatedEventArgs(properties));
        }

        protected void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseLine(e);
        }
        #endregion


        #region "Macro Instance"
        private clsMacro _MacroInstance;

        public clsMacro MacroInstance
        {
            get => _MacroInstance;
            // Unsubscribing from the previous macro first keeps an old macro from updating this
            // line after it is replaced. Assigning null hides the activity state but leaves
            // IsActive at its last value.
            set
            {
                if (_MacroInstance != null)
                    _MacroInstance.PropertyChanged -= MacroInstancePropertyChangedHandler;

                _MacroInstance = value;

                if (_MacroInstance != null)
                {
                    IsActive = _MacroInstance.istAktiv != 0;
                    IsActivityVisible = true;
                    _MacroInstance.PropertyChanged += MacroInstancePropertyChangedHandler;
                }
                else
                {
                    IsActivityVisible = false;
                }
            }
        }


        /// <summary>
        /// Re-reads istAktiv on every property change of the macro, whichever property was named;
        /// any nonzero value counts as active.
        /// </summary>
        protected void MacroInstancePropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            if (sender is not clsMacro macroInstance)
                return;

            var isActive = macroInstance.istAktiv != 0;
            IsActive = isActive;
        }


        /// <summary>
        /// Does nothing without a macro. Otherwise it only sends the message with the macro's
        /// sName, and IsActive changes later through MacroInstancePropertyChangedHandler.
        /// </summary>
        protected void ToggleActivityButton_Click(object sender, RoutedEventArgs e)
        {
            var macroInstance = MacroInstance;

            if (macroInstance == null)
                return;

            var args = new ToggleMacroIsActiveMessage(macroInstance.sName);
            ControlMessenger.Send(args);
        }
        #endregion
    }
}
