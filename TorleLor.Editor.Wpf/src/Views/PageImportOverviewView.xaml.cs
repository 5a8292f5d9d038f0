/*
 * Import-review control that, when built with an export, creates its own view model with a private
 * messenger, navigates it to the export, and listens on that messenger for
 * CloseLocalWindowMessage. The message becomes InputAccepted when it carries a PageImportResult
 * and InputCancelled otherwise. CleanUp removes the registration.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Messages;
using SiMon_Common.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.ViewModels;
using System;
using System.Windows.Controls;

namespace TorleLor.Editor.Views
{
    /// <summary>
    /// Interaction logic for PageImportOverviewView.xaml
    /// </summary>
    public partial class PageImportOverviewView : UserControl, IDialogViewModel<PageImportResult>, ICleanUp
    {
        /// <summary>
        /// Null when the parameterless constructor was used, in which case CleanUp does nothing.
        /// </summary>
        private readonly IMessenger? _ControlMessenger = null;

        public PageImportOverviewView()
        {
            InitializeComponent();
        }

        public PageImportOverviewView(EditorPageExport editorPageExport, IPageSynchronisationServiceManager serviceManager)
        {
            InitializeComponent();

            // Create View Model
            WeakReferenceMessenger Messenger = new WeakReferenceMessenger();
            // A fresh messenger per view means only this view model's close messages reach this
            // control.
            PageImportOverviewWpfViewModel ControlViewModel = new PageImportOverviewWpfViewModel(serviceManager, Messenger);

            // Navigation
            ControlViewModel.OnNavigation(editorPageExport);


            // Set DataContext
            DataContext = ControlViewModel;

            // Assign Reference To Messenger
            _ControlMessenger = Messenger;

            // Register to response messenger
            _ControlMessenger.Register<CloseLocalWindowMessage>(this, HandleCloseLocalWindowMessage);
        }

        #region Interfaces

        #region IDialogView
        #region Events
        public event EventHandler<PageImportResult>? InputAccepted;
        public event EventHandler? InputCancelled;
        #endregion

        #region Properties
        #region ViewModel
        public PageImportOverviewViewModel ViewModel
        {
            get => (PageImportOverviewViewModel)DataContext;
        }
        #endregion
        #endregion
        #endregion

        #region ICleanUp
        public void CleanUp()
        {
            // Registration used this control as recipient, so unregistering by the same instance
            // and message type removes it.
            _ControlMessenger?.Unregister<CloseLocalWindowMessage>(this);
        }
        #endregion
        #endregion

        #region Events

        #region Functions

        #region HandleCloseLocalWindowMessage
        /// <summary>
        /// Example: a message whose payload is a PageImportResult raises InputAccepted with that
        /// result; a null message, a message without payload, or one with a payload of any other
        /// type raises InputCancelled.
        /// </summary>
        private void HandleCloseLocalWindowMessage(object recipent, CloseLocalWindowMessage message)
        {
            // Check valid payload
            if (message is null || !message.HasPayload || message.Payload is not PageImportResult PayloadVariable)
            {
                // Trigger event
                InputCancelled?.Invoke(this, EventArgs.Empty);

                return;
            }

            // Trigger event
            InputAccepted?.Invoke(this, PayloadVariable);
        }
        #endregion
        #endregion

        #endregion
    }
}
