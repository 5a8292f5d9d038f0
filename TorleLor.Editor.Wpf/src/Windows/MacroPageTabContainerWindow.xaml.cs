/*
 * Hosts the open macro pages and exposes its data context, which must be a
 * MacroPageTabContainerViewModel, as the IActivePagesView view model. Each data-context change
 * moves the CollectionChanged subscription to the new ActivePages collection. When that collection
 * becomes empty, the window closes itself unless Closing has already set _CurrentlyClosing. Every
 * mouse press first runs SetActiveWorkspaceManagerCommand, and a TitlelessWindow message hook is
 * attached once the native handle exists.
 */
using CommunityToolkit.Mvvm.Input;
using MahApps.Metro.Controls;
using SiMon_Common.ViewModels;
using SiMon_CommonControls.WPF.Utility;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Models;
using TorleLor.Editor.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Input;

namespace TorleLor.Editor.Windows
{
    /// <summary>
    /// Interaction logic for MacroPageTabContainerWindow.xaml
    /// </summary>
    public partial class MacroPageTabContainerWindow : MetroWindow, IActivePagesView
    {
        #region Properties
        #region CastedViewModel
        /// <summary>
        /// Direct cast of DataContext: null while no data context is set, InvalidCastException if
        /// it holds another type.
        /// </summary>
        public MacroPageTabContainerViewModel CastedViewModel
        {
            get => (MacroPageTabContainerViewModel)DataContext;
        }
        #endregion
        #region ViewModel
        public IActivePagesViewModel ViewModel
        {
            get => CastedViewModel;
        }
        #endregion
        #endregion

        /// <summary>
        /// Set when Closing fires; while true, an empty page collection does not lead to another
        /// Close call.
        /// </summary>
        private bool _CurrentlyClosing = false;


        public MacroPageTabContainerWindow()
        {
            InitializeComponent();
            DataContextChanged += MacroPageTabContainerWindow_DataContextChanged;
            Closing += MacroPageTabContainerWindow_Closing;
        }

        #region Events

        /// <summary>
        /// Preview events tunnel down from the window, so this runs before the pressed control sees
        /// the press; leaving Handled false lets the press still reach that control.
        /// </summary>
        private void MetroWindow_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            IRelayCommand RelayCommand = CastedViewModel.SetActiveWorkspaceManagerCommand;
            if (RelayCommand.CanExecute(null))
                RelayCommand.Execute(null);

            e.Handled = false;
        }

        #region DataContext
        /// <summary>
        /// Unsubscribing from the old collection keeps a replaced view model's page changes from
        /// closing this window.
        /// </summary>
        private void MacroPageTabContainerWindow_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IActivePagesViewModel OldViewModel)
            {
                OldViewModel.ActivePages.CollectionChanged -= ActivePages_CollectionChanged;
            }

            if (e.NewValue is IActivePagesViewModel NewViewModel)
            {
                NewViewModel.ActivePages.CollectionChanged += ActivePages_CollectionChanged;
            }
        }
        #endregion
        #region Closing
        private void MacroPageTabContainerWindow_Closing(object sender, CancelEventArgs e)
        {
            _CurrentlyClosing = true;
        }
        #endregion
        #region CollectionChanged
        private void ActivePages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is not ObservableCollection<EditorPageWrapper> EditorPages)
                return;

            // Close window on main window close
            if (EditorPages.Count == 0)
            {
                // Skipped during closing so Close is not called again on a window that is already
                // closing.
                if (_CurrentlyClosing)
                    return;

                Close();
            }   
        }
        #endregion
        #region Loaded
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaches itself so this handler runs only for the first Loaded event.
            Loaded -= MetroWindow_Loaded;
        }
        #endregion
        #endregion

        #region Overrides
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The HwndSource exists only from OnSourceInitialized onward, so the hook is added
            // here rather than in the constructor.
            var source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(TitlelessWindow.HookProc);
        }
        #endregion
    }
}
