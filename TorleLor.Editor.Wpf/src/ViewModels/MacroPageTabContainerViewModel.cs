/*
 * Keeps this container's tab list of page wrappers in sync with the shared active-pages service
 * and turns a tab selection into an active workspace. Selecting a tab loads that page's workspace
 * through the workspace service, then ActivateWorkspace adds the page, makes the workspace
 * current, sets the header, highlights the tab and sends a flyout-margin message that this same
 * object receives back. Busy and margin messages only apply when they name the current workspace.
 * Every page added or removed is registered or unregistered in the service under this container's
 * Id, and HighlightPage uses that Id to leave pages owned by other containers alone. Page actions
 * from the tabs are forwarded as messenger messages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dragablz;
using SiMon_Classes;
using SiMon_Common.Models;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Editor.ViewModels
{
    public partial class MacroPageTabContainerViewModel : ObservableRecipient, IActivePagesViewModel,
        IRecipient<HighlightPageMessage>,
        IRecipient<AddPageToActivePagesMessage>,
        IEditorWorkspaceManager,
        IRecipient<WorkspaceIsBusyMessage>,
        IRecipient<ChangeFlyoutMarginMessage>,
        ICleanUp
    {
        /// <summary>
        /// The two flyout margins differ only in their second value, 41 versus 81;
        /// Receive(ChangeFlyoutMarginMessage) picks one depending on whether the current workspace
        /// mode shows a second editor bar.
        /// </summary>
        private static readonly Margin _DefaultFlyoutMargin = new Margin(0d, 41d, 0d, 32d);
        private static readonly Margin _FlyoutMarginWithSecondBar = new Margin(0d, 81d, 0d, 32d);

        private readonly IEditorWorkspaceService _EditorWorkspaceService;
        private readonly IActivePagesService _ActivePagesService;
        /// <summary>
        /// Tabs shown by this container; every add or remove is mirrored into the active-pages
        /// service by ActivePages_CollectionChanged.
        /// </summary>
        public ObservableCollection<EditorPageWrapper> ActivePages { get; } = new();

        /// <summary>
        /// Setting this starts the asynchronous load and activation in OnSelectedActivePageChanged.
        /// </summary>
        [ObservableProperty]
        private EditorPageWrapper? _SelectedActivePage;

        /// <summary>
        /// Busy and margin messages are filtered against this value, and changing it raises
        /// WorkspaceChanged.
        /// </summary>
        [ObservableProperty]
        private IEditorWorkspace? _CurrentWorkspace;

        [ObservableProperty]
        private string _CurrentPageHeader = "";

        [ObservableProperty]
        private Margin _FlyoutMargin = _DefaultFlyoutMargin;

        /// <summary>
        /// Written only through ShowBusy, together with BusyMessage.
        /// </summary>
        [ObservableProperty]
        private bool _IsBusy = false;

        [ObservableProperty]
        private string _BusyMessage = "";

        public MacroPageTabContainerViewModel(IActivePagesService activePagesService,
            IInterTabClient interTabClient,
            IEditorWorkspaceService editorWorkspaceService,
            IPreviewLayerViewModel previewLayerViewModel,
            IEditorItemFlyoutMenuViewModel editorItemFlyoutMenuViewModel,
            ISettingsFlyoutMenuViewModel settingsFlyoutMenuViewModel,
            IMacroEditorMainMenuViewModel macroEditorMainMenuViewModel,
            IMessenger messenger) : base(messenger)
        {
            // The Id is unique per instance and is registered in the service as the parent of each
            // page this container holds.
            Id = Guid.NewGuid().ToString();
            // Activating the recipient registers all its IRecipient handlers with the messenger,
            // so the message handlers below start working from here on.
            IsActive = true;
            _EditorWorkspaceService = editorWorkspaceService;
            _ActivePagesService = activePagesService;
            PreviewLayerViewModel = previewLayerViewModel;
            EditorItemFlyoutMenuViewModel = editorItemFlyoutMenuViewModel;
            SettingsFlyoutMenuViewModel = settingsFlyoutMenuViewModel;
            MainMenuViewModel = macroEditorMainMenuViewModel;
            InterTabClient = interTabClient;
            // The handler is attached before any page can be added, so every wrapper that enters
            // the list gets registered with the service.
            ActivePages.CollectionChanged += ActivePages_CollectionChanged;
            editorWorkspaceService.RegisterWorkspaceManager(this);
            macroEditorMainMenuViewModel.RegisterWorkspaceManager(this);
            editorItemFlyoutMenuViewModel.RegisterWorkspaceManager(this);
            previewLayerViewModel.RegisterWorkspaceManager(this);
        }

        public IPreviewLayerViewModel PreviewLayerViewModel { get; }
        public IEditorItemFlyoutMenuViewModel EditorItemFlyoutMenuViewModel { get; }
        public ISettingsFlyoutMenuViewModel SettingsFlyoutMenuViewModel { get; }
        public IMacroEditorMainMenuViewModel MainMenuViewModel { get; }
        public event EventHandler<IEditorWorkspace?>? WorkspaceChanged;
        public IInterTabClient InterTabClient { get; }
        public string Id { get; }

        /// <summary>
        /// The old tab is deselected even when the new value is null; for a real selection the
        /// page's workspace is loaded and handed to ActivateWorkspace, and an activity message with
        /// High priority is sent for both the old and the new header.
        /// </summary>
        async partial void OnSelectedActivePageChanged(EditorPageWrapper? oldValue, EditorPageWrapper? newValue)
        {
            if (oldValue is not null)
            {
                oldValue.IsCurrentlySelected = false;
                SendActivity("New page on separate Window: " + oldValue.Header, MessagePriority.Important);
            }
            if (newValue is null)
                return;
            newValue.IsCurrentlySelected = true;
            EditorPage? page = newValue.Page;
            IEditorWorkspace? workspace = await _EditorWorkspaceService.LoadWorkspace(page, false, true, null);
            await ActivateWorkspace(newValue, workspace);
            SendActivity("New page on separate Window: " + newValue.Header, MessagePriority.Important);
        }

        /// <summary>
        /// The generated hook runs only when the value really changes, so WorkspaceChanged fires
        /// once per switch, including a switch to null.
        /// </summary>
        partial void OnCurrentWorkspaceChanged(IEditorWorkspace? value)
        {
            // Busy state belongs to the workspace that was shown, so it ends when another one is shown.
            ShowBusy(false, "");
            WorkspaceChanged?.Invoke(this, value);
        }

        #region Relaycommand Methods

        /// <summary>
        /// Does nothing when the wrapper or its page is null; otherwise asks the settings flyout to
        /// open the page configuration for that page.
        /// </summary>
        [RelayCommand]
        private void OpenPageProperties(EditorPageWrapper? item)
        {
            EditorPage? selectesPage = item?.Page;
            if (selectesPage is null)
                return;
            Messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.PageProperties, selectesPage));
        }

        /// <summary>
        /// Sends the whole wrapper rather than just its page, unlike the properties and export
        /// commands.
        /// </summary>
        [RelayCommand]
        private void ClearPage(EditorPageWrapper? item)
        {
            if (item is null)
                return;
            Messenger.Send(new ClearPageMessage(item));
        }

        [RelayCommand]
        private void ExportPage(EditorPageWrapper? item)
        {
            EditorPage? selectesPage = item?.Page;
            if (selectesPage is null)
                return;
            Messenger.Send(new ExportPageMessage(selectesPage));
        }

        /// <summary>
        /// Removing the tab raises CollectionChanged, which unhooks the wrapper and unregisters it
        /// from the service; a wrapper that is not in the list causes no change.
        /// </summary>
        [RelayCommand]
        private void ClosePage(EditorPageWrapper? item)
        {
            if (item is null)
                return;
            ActivePages.Remove(item);
        }

        /// <summary>
        /// Announces this container as the active workspace manager to any listener.
        /// </summary>
        [RelayCommand]
        private void SetActiveWorkspaceManager()
        {
            var m = new ActiveWorkspaceManagerChangedMessage(this);
            Messenger.Send(m);
        }
        #endregion Relaycommand Methods

        /// <summary>
        /// A wrapper that the service already lists is skipped, so a page is never added twice
        /// through this message.
        /// </summary>
        public void Receive(AddPageToActivePagesMessage message)
        {
            EditorPageWrapper wrapper = message.PageWrapper;
            if (_ActivePagesService.ContainsActivePage(wrapper))
                return;
            ActivePages.Add(wrapper);
        }

        public void Receive(HighlightPageMessage message)
        {
            HighlightPage(message.PageWrapper);
        }

        /// <summary>
        /// The interface-typed operands are compared by reference, so messages for another
        /// workspace, or any message while no workspace is current, are ignored.
        /// </summary>
        public void Receive(WorkspaceIsBusyMessage message)
        {
            IEditorWorkspace workSpace = message.Workspace;
            if (workSpace != CurrentWorkspace)
                return;
            ShowBusy(message.IsBusy, message.Message);
        }

        public void Receive(ChangeFlyoutMarginMessage message)
        {
            IEditorWorkspace workSpace = message.Workspace;
            if (workSpace != CurrentWorkspace)
                return;
            FlyoutMargin = message.HasSecondBar ? _FlyoutMarginWithSecondBar : _DefaultFlyoutMargin;
            Trace.TraceInformation($"Flyout-margin has been set to: {FlyoutMargin}");
        }

        /// <summary>
        /// A Replace carries both lists, and its new items are handled before its old ones; a
        /// Reset, such as the one raised by Clear, carries no item lists, so nothing here runs for
        /// it.
        /// </summary>
        private void ActivePages_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            int count = ActivePages.Count;
            Trace.TraceInformation($"Tab container for pages now has {count} items");

            IEnumerable<EditorPageWrapper>? newPageWrapper = e.NewItems?.OfType<EditorPageWrapper>();
            IEnumerable<EditorPageWrapper>? oldPageWrapper = e.OldItems?.OfType<EditorPageWrapper>();
            if (newPageWrapper is not null)
            {
                foreach (EditorPageWrapper wrapper in newPageWrapper)
                {
                    wrapper.PropertyChanged += ActivePage_PropertyChanged;
                    _ActivePagesService.AddToActivePages(wrapper);
                    _ActivePagesService.RegisterParent(wrapper, Id);
                }
            }

            if (oldPageWrapper is not null)
            {
                foreach (EditorPageWrapper wrapper in oldPageWrapper)
                {
                    wrapper.PropertyChanged -= ActivePage_PropertyChanged;
                    _ActivePagesService.RemoveFromActivePages(wrapper);
                    _ActivePagesService.UnregisterParent(wrapper, Id);
                }
            }
        }

        /// <summary>
        /// Only changes to IsCurrentlySelected are traced; all other property changes are ignored.
        /// </summary>
        private void ActivePage_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is not EditorPageWrapper wrapper)
                return;
            string? propName = e.PropertyName;
            if (String.IsNullOrWhiteSpace(propName))
                return;
            if (propName.Equals(nameof(EditorPageWrapper.IsCurrentlySelected)))
            {
                string newState = wrapper.IsCurrentlySelected ? "selected" : "unselected";
                if (wrapper.WorkspaceType == WorkspaceType.GlobalConfiguration)
                    Trace.TraceInformation($"Global configuration was {newState}");
                else
                    Trace.TraceInformation($"Page {wrapper.Header} was {newState}");
            }
        }

        /// <summary>
        /// The order matters: the page is added first so that the service knows its parent before
        /// HighlightPage checks it, and CurrentWorkspace is set before AdjustFlyoutMargins so that
        /// the returning margin message passes the current-workspace filter. Returning early for
        /// the same workspace stops a second activation path from repeating this work.
        /// </summary>
        public async Task ActivateWorkspace(EditorPageWrapper? pageWrapper, IEditorWorkspace? workspace)
        {
            if (pageWrapper is null)
                return;
            if (workspace is null)
                return;
            if (CurrentWorkspace == workspace && _ActivePagesService.ContainsActivePage(pageWrapper))
                return; // avoid double handling of selected page!

            AddPageToActivePages(pageWrapper);
            CurrentWorkspace = workspace;
            SetCurrentPageHeader(pageWrapper);
            HighlightPage(pageWrapper);
            AdjustFlyoutMargins(workspace);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Adding to ActivePages registers the wrapper with the service through the collection
        /// handler, so a later call returns at the Contains check.
        /// </summary>
        private void AddPageToActivePages(EditorPageWrapper wrapper)
        {
            if (_ActivePagesService.ContainsActivePage(wrapper))
                return;
            ActivePages.Add(wrapper);
            SendActivity("Added " + wrapper.Header + " to active pages");
        }

        /// <summary>
        /// Highlights only pages this container owns. If the service cannot find the page, or its
        /// parent Id belongs to another container, nothing changes. Otherwise all tabs here are
        /// deselected, the service's instance is marked selected, and the matching wrapper in this
        /// list becomes SelectedActivePage. Skipping an unchanged selection stops
        /// OnSelectedActivePageChanged from running again.
        /// </summary>
        private void HighlightPage(EditorPageWrapper wrapper)
        {
            EditorPageWrapper? activePage = _ActivePagesService.FindActivePage(wrapper.WorkspaceType, wrapper.Page);
            if (activePage is null)
                return;
            string parentId;
            if (!_ActivePagesService.TryGetParent(wrapper, out parentId))
                return;
            if (parentId != Id)
                // Don't change highlighting of unrelated Workspaces!
                return;
            foreach (EditorPageWrapper otherPageWrapper in ActivePages)
            {
                otherPageWrapper.IsCurrentlySelected = false;
            }
            activePage.IsCurrentlySelected = true;
            EditorPageWrapper? wrapperToSelect = _ActivePagesService.FindActivePage(ActivePages, wrapper.WorkspaceType, wrapper.Page);
            if (wrapperToSelect is null)
                return;
            if (SelectedActivePage == wrapperToSelect)
                return;
            SelectedActivePage = wrapperToSelect;
        }

        /// <summary>
        /// For example, a GlobalConfig wrapper gives "Global configuration", a null page gives
        /// "Unknown page", and a page whose header is Main gives "Current page: Main".
        /// </summary>
        private void SetCurrentPageHeader(EditorPageWrapper wrapper)
        {
            if (wrapper is null)
                return;

            if (wrapper.WorkspaceType == WorkspaceType.GlobalConfiguration)
                CurrentPageHeader = "Global configuration";
            else
            {
                EditorPage? page = wrapper.Page;
                if (page is null)
                    CurrentPageHeader = "Unknown page";
                else CurrentPageHeader = $"Current page: {page.PageHeader}";
            }
        }

        /// <summary>
        /// The mode decides whether a second editor bar is shown; the message comes back to
        /// Receive(ChangeFlyoutMarginMessage) here, and it is also delivered to any other
        /// registered recipient.
        /// </summary>
        private void AdjustFlyoutMargins(IEditorWorkspace workspace)
        {
            CurrentEditorMode workspaceMode = workspace.CurrentMode;
            bool hasSecondEditorBar = workspaceMode.HasSecondEditorBar();
            Messenger.Send(new ChangeFlyoutMarginMessage(workspace, hasSecondEditorBar));
        }

        /// <summary>
        /// Reverses the registration with the editor workspace service that the constructor made.
        /// </summary>
        public void CleanUp()
        {
            _EditorWorkspaceService.UnregisterWorkspaceManager(this);
            IsActive = false;
        }

        /// <summary>
        /// None is a no-op. The message is passed straight to the flyout view model's Receive
        /// rather than through the messenger, so only that view model gets it.
        /// </summary>
        public void OpenItemSelectionFlyout(EditorItemFlyoutMenuType menuType)
        {
            if (menuType == EditorItemFlyoutMenuType.Empty)
                return;
            var message = new OpenEditorItemFlyoutMessage(menuType, true);
            EditorItemFlyoutMenuViewModel.Receive(message); 
        }

        /// <summary>
        /// A data item opens data-item selection, a macro or custom visual item opens item
        /// configuration, and a text annotation opens annotation configuration; null or any other
        /// item maps to None, so nothing opens.
        /// </summary>
        public void OpenItemSelectionFlyout(IEditorWorkspaceItem? item)
        {
            EditorItemFlyoutMenuType menuType = item switch
            {
                IDataKonfigEditorItem => EditorItemFlyoutMenuType.Variables,
                ICustomVisuMacroEditorItem or IMacroEditorItem => EditorItemFlyoutMenuType.SimulationModels,
                ITextAnnotationEditorItem => EditorItemFlyoutMenuType.Annotations,
                _ => EditorItemFlyoutMenuType.Empty
            };
            OpenItemSelectionFlyout(menuType);
        }

        /// <summary>
        /// Closes only the editor item flyout; the settings flyout is not touched.
        /// </summary>
        public void CloseFlyouts()
        {
            EditorItemFlyoutMenuViewModel.IsFlyoutOpen = false;
        }

        /// <summary>
        /// Without an explicit priority, the enum's default value is used.
        /// </summary>
        public void SendActivity(string text, MessagePriority priority = default)
        {
            var message = new AddMessageToEditorActivityMessage(text, priority, null);
            Messenger.Send(message);
        }


        #region Busy Indicator

        private void ShowBusy(bool isBusy, string message)
        {
            IsBusy = isBusy;
            BusyMessage = message;
        }

        #endregion
    }
}
