/*
 * Modal dialog that wraps a PageImportOverviewView built from the export and service manager,
 * shows it through the XAML binding to View, and turns the view's two events into a dialog result.
 * Acceptance stores the PageImportResult and sets DialogResult true, while cancellation sets it
 * false; both then close the window. Closing, by any route, detaches both handlers and lets the
 * view clean up its messenger registration.
 */
using MahApps.Metro.Controls;
using SiMon_Classes;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.ViewModels;
using TorleLor.Editor.Views;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace TorleLor.Editor.Windows
{
    /// <summary>
    /// Interaction logic for PageImportOverviewWindow.xaml
    /// </summary>
    public partial class PageImportOverviewWindow : MetroWindow, INotifyPropertyChanged
    {
        #region private Fields
        /// <summary>
        /// Assigned once in the constructor, before InitializeComponent, so View is already in
        /// place when the XAML binding reads it; View never raises PropertyChanged, so that binding
        /// is never refreshed.
        /// </summary>
        private readonly PageImportOverviewView _View;
        #endregion

        #region Properties
        #region PageImportResult
        /// <summary>
        /// Non-null only after the view accepted input; a caller reads it once ShowDialog has
        /// returned true.
        /// </summary>
        public PageImportResult? PageImportResult { get; private set; }
        #endregion
        #endregion

        #region Construtor
        public PageImportOverviewWindow(EditorPageExport editorPageExport, IPageSynchronisationServiceManager serviceManager)
        {
            _View = new PageImportOverviewView(editorPageExport, serviceManager);

            InitializeComponent();

            _View.InputAccepted += View_InputAccepted;
            _View.InputCancelled += View_InputCancelled;
        }
        #endregion

        #region EventHandler
        #region View_InputAccepted
        private void View_InputAccepted(object? sender, PageImportResult e)
        {
            PageImportResult = e;

            // Setting DialogResult requires the window to have been opened with ShowDialog;
            // otherwise WPF throws InvalidOperationException.
            DialogResult = true;
            Close();
        }
        #endregion
        #region View_InputCancelled
        private void View_InputCancelled(object? sender, EventArgs e)
        {
            DialogResult = false;
            Close();
        }
        #endregion
        #endregion

        #region Events
        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion

        #region Properties
        #region View
        public PageImportOverviewView View
        {
            get => _View;
        }
        #endregion
        #region ViewModel
        public PageImportOverviewViewModel ViewModel
        {
            // Forwards to the view, which casts its own DataContext.
            get => View.ViewModel;
        }
        #endregion
        #endregion

        #region Functions
        #region private
        #region OnPropertyChanged
        protected void OnPropertyChanged([CallerMemberName] string property = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
        #endregion
        #region SetProperty
        /// <summary>
        /// Set the property value and call OnPropertyChanged only if the value has been changed
        /// </summary>
        /// <param name="value"></param>
        protected void SetProperty<T>(ref T property, T value, [CallerMemberName] string propertyName = "")
        {
            // Equals here is the static object.Equals, so two nulls count as equal and raise no
            // event; any exception, including one from a PropertyChanged handler, is only written
            // to debug output.
            try
            {
                if (Equals(property, value))
                    return;

                property = value;
                OnPropertyChanged(propertyName);
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"{ex}");
            }
        }
        #endregion
        #endregion
        #region Event Functions
        #region #Control
        private void Control_Closing(object sender, CancelEventArgs e)
        {
            _View.InputAccepted -= View_InputAccepted;
            _View.InputCancelled -= View_InputCancelled;

            if (_View is ICleanUp CleanUp)
                CleanUp.CleanUp();
        }
        #endregion
        #endregion
        #endregion
    }
}
