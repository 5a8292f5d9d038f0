/*
 * Coordinates one macro editor window: it builds its child view models from factories, registers
 * itself as workspace manager with the workspace service and three of those children, and listens
 * on the messenger. Most page and workspace messages are passed unchanged to every registered
 * command receiver. Opening a page loads its workspace through the workspace service, then either
 * activates it or only highlights the page, depending on what the active pages service reports.
 * Activation sets the current workspace and header and sends a flyout-margin message back through
 * the messenger. Busy and margin messages are applied only when they name the workspace currently
 * shown.
 */
#region Using Directives

using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;

using SiMon_Classes;
using SiMon_Common;
using SiMon_Common.Enums;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;

using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;



#endregion

namespace TorleLor.Editor.ViewModels;

public partial class MacroEditorViewModel : ObservableRecipient, IMacroEditorViewModel, IRecipient<SaveCurrentConfigurationMessage>, IRecipient<KeyboardKeyPressMessageAsync>, IRecipient<InitialiseEditorCacheMessage>, IEditorWorkspaceManager, IRecipient<WorkspaceIsBusyMessage>, IRecipient<ChangeFlyoutMarginMessage>, IRecipient<AddNewPageMessage>, IRecipient<ChangeWorkspaceMessage>, IRecipient<CheckCachesInSyncMessage>, IRecipient<CheckForIssuesMessage>, IRecipient<ClearPageMessage>, IRecipient<EditorItemCacheUpdatedMessage>, IRecipient<ExportAllPagesMessage>, IRecipient<ExportPageMessage>, IRecipient<ImportPageMessage>, IRecipient<ReloadPageMessage>, IRecipient<RemovePageMessage>, IRecipient<ShowIssuesForPageMessage>, IRecipient<UpdatePagePropertiesMessage>, IRecipient<OpenWorkspaceForEditorPageMessage>, IRecipient<UpdateWorkspaceItemInfoNameMessage>
{
    #region Private Variables

    /// <summary>
    /// Used to load workspaces and to report the active workspace manager when receivers are told
    /// the workspace changed.
    /// </summary>
    private readonly IEditorWorkspaceService _EditorWorkspaceService;
    /// <summary>
    /// Decides in OpenWorkspace whether a page is already active and which parent holds it.
    /// </summary>
    private readonly IActivePagesService _ActivePagesService;
    /// <summary>
    /// Queried on every key press so that shortcuts can depend on whether Ctrl is held.
    /// </summary>
    private readonly IKeyboardService _KeyboardService;

    #region Static

    /// <summary>
    /// The two margins differ only in their second value, 41 versus 81, so showing the second
    /// editor bar moves flyouts by 40 units.
    /// </summary>
    private static readonly Margin _DefaultFlyoutMargin = new(0d, 41d, 0d, 32d);
    private static readonly Margin _FlyoutMarginWithSecondBar = new(0d, 81d, 0d, 32d);

    #endregion // Static

    #region UI Bindable Variables

    #region Word Menus

    /*********************************************************************************/

    [ObservableProperty]
    private bool _IsPageSearchActive;

    [ObservableProperty]
    private SearchType _PageSearchType;

    [ObservableProperty]
    [NotNull]
    private string _PageSearchFilterString = string.Empty;

    /*********************************************************************************/

    #endregion

    [ObservableProperty]
    private bool _HasFullAccess = false;

    [ObservableProperty]
    private bool _IsPreviewGridVisible;

    [ObservableProperty]
    private bool _IsSideMenuOpen;

    [ObservableProperty]
    private bool _IsPageMenuVisible = true;

    [ObservableProperty]
    private bool _IsItemSelectionVisible;

    [ObservableProperty]
    private bool _IsDatakonfigSelectionVisible;

    [ObservableProperty]
    private bool _IsPagesSelectionVisible;

    [ObservableProperty]
    private bool _IsUnlistedPagesSelectionVisible;

    [ObservableProperty]
    private bool _IsMacroSelectionVisible;

    [ObservableProperty]
    private bool _IsAnnotationSelectionVisible;

    [ObservableProperty]
    private bool _IsPagePropertyFlyoutVisible;

    [ObservableProperty]
    private bool _IsMacroLimitFlyoutVisible;

    [ObservableProperty]
    private bool _ShowMacroDescription = true;

    /// <summary>
    /// Starts at the default margin and changes only when a ChangeFlyoutMarginMessage arrives for
    /// the current workspace.
    /// </summary>
    [ObservableProperty]
    private Margin _FlyoutMargin = _DefaultFlyoutMargin;

    [ObservableProperty]
    private string? _CurrentPageHeader;

    [ObservableProperty]
    private string? _CurrentPageDescription;

    [ObservableProperty]
    private bool _CurrentPageNeedsHighPrivileges;

    [ObservableProperty]
    private int _CurrentMacroLimit = -1;

    [ObservableProperty]
    private clsMacroVorlage? _CurrentMacroLimitTemplate;

    [ObservableProperty]
    private ObservableCollection<(EditorPageWrapper Page, int Count)>? _CurrentMacroLimitOccurencesView;

    /*********************************************************************************/

    [ObservableProperty]
    private bool _IsBusy;

    [ObservableProperty]
    [NotNull]
    private string _BusyMessage = "";

    /*********************************************************************************/

    [ObservableProperty]
    private bool _IsToastVisible;

    [ObservableProperty]
    [NotNull]
    private string _ToastMessage = "";

    /*********************************************************************************/

    [ObservableProperty]
    [NotNull]
    private IEditorWorkspace? _CurrentWorkspace;

    #endregion // UI Bindable Variables

    #region Others

    /// <summary>
    /// A set, so registering the same receiver twice has no effect; the Raise methods call
    /// receivers in the set's enumeration order, which is not specified.
    /// </summary>
    private readonly HashSet<IMacroEditorCommandReceiver> _CommandReceiver = [];

    #endregion
    #endregion // Private Variables

    /// <summary>
    /// Each factory is called once, so every instance of this view model owns its own main menu,
    /// item flyout, settings flyout and preview layer.
    /// </summary>
    public MacroEditorViewModel(IBasicDialogService dialogService,
                                IMessenger controlMessenger,
                                ICacheService cacheService,
                                IEditorItemFlyoutMenuViewModelFactory editorItemFlyoutMenuViewModelFactory,
                                ISettingsFlyoutMenuViewModelFactory settingsFlyoutMenuViewModelFactory,
                                IActivePagesMasterViewModel activePagesViewModel,
                                IEditorWorkspaceService editorWorkspaceService,
                                IActivePagesService activePagesService,
                                IPreviewLayerViewModelFactory previewLayerViewModelFactory,
                                IMacroEditorMainMenuViewModelFactory mainMenuViewModelFactory,
                                IKeyboardService keyboardService) : base(controlMessenger)
    {
        DialogService = dialogService;
        ControlMessenger = controlMessenger;
        CacheService = cacheService;

        IMacroEditorMainMenuViewModel mainMenuViewModel = mainMenuViewModelFactory.CreateViewModel();
        IEditorItemFlyoutMenuViewModel editorItemFlyoutMenuViewModel = editorItemFlyoutMenuViewModelFactory.CreateViewModel();
        ISettingsFlyoutMenuViewModel settingsFlyoutMenuViewModel = settingsFlyoutMenuViewModelFactory.CreateViewModel();
        IPreviewLayerViewModel previewLayerViewModel = previewLayerViewModelFactory.CreateViewModel();

        ActivePagesViewModel = activePagesViewModel;
        EditorItemFlyoutMenuViewModel = editorItemFlyoutMenuViewModel;
        SettingsFlyoutMenuViewModel = settingsFlyoutMenuViewModel;
        PreviewLayerViewModel = previewLayerViewModel;
        MainMenuViewModel = mainMenuViewModel;

        _EditorWorkspaceService = editorWorkspaceService;
        _ActivePagesService = activePagesService;
        _KeyboardService = keyboardService;

        // The workspace service, the main menu, the item flyout and the preview layer learn about
        // this manager; the settings flyout view model is not registered.
        editorWorkspaceService.RegisterWorkspaceManager(this);
        mainMenuViewModel.RegisterWorkspaceManager(this);
        editorItemFlyoutMenuViewModel.RegisterWorkspaceManager(this);
        previewLayerViewModel.RegisterWorkspaceManager(this);

        // Setting IsActive makes ObservableRecipient register every IRecipient handler with the
        // messenger; it comes last, so no message can reach a handler before the services and
        // child view models are assigned.
        IsActive = true;
    }

    #region Bindable Properties

    public IBasicDialogService DialogService { get; }

    public IMessenger ControlMessenger { get; }

    [NotNull]
    public ICacheService? CacheService { get; }

    [NotNull]
    public IActivePagesMasterViewModel? ActivePagesViewModel { get; }

    [NotNull]
    public IMacroEditorMainMenuViewModel? MainMenuViewModel { get; }

    [NotNull]
    public IEditorItemFlyoutMenuViewModel? EditorItemFlyoutMenuViewModel { get; }

    [NotNull]
    public ISettingsFlyoutMenuViewModel? SettingsFlyoutMenuViewModel { get; }

    [NotNull]
    public IPreviewLayerViewModel? PreviewLayerViewModel { get; }

    #endregion // Bindable Properties

    #region Events

    /// <summary>
    /// Raised from OnCurrentWorkspaceChanged with the new workspace, after its busy state has been
    /// cleared.
    /// </summary>
    public event EventHandler<IEditorWorkspace>? WorkspaceChanged;

    #endregion // Events

    #region Messages

    /// <summary>
    /// The reply is the pending task, so the sender can await the shortcut handling; its result is
    /// always false.
    /// </summary>
    public void Receive(KeyboardKeyPressMessageAsync message)
    {
        message.Reply(KeyPressMessageHandler(message));
    }

    public void Receive(ChangeFlyoutMarginMessage message)
    {
        IEditorWorkspace workspace = message.Workspace;

        // Comparison is by reference, so a margin request from a workspace that is loaded but not
        // shown leaves the margin unchanged.
        if (workspace != CurrentWorkspace) return;

        FlyoutMargin = message.HasSecondBar ? _FlyoutMarginWithSecondBar : _DefaultFlyoutMargin;

        Trace.TraceInformation($"Flyout-margin has been set to: {FlyoutMargin}");
    }

    #endregion // Messages

    #region Commands

    /// <summary>
    /// Tells other listeners that this instance is now the workspace manager that should act.
    /// </summary>
    [RelayCommand]
    private void SetActiveWorkspaceManager()
    {
        var message = new ActiveWorkspaceManagerChangedMessage(this);
        Messenger.Send(message);
    }

    [RelayCommand]
    private async Task HandleKeyPress(KeyboardKey key)
    {
        await KeyboardShortcutHandler(key);
    }

    #endregion // Commands

    #region Methods

    partial void OnCurrentWorkspaceChanged(IEditorWorkspace? value)
    {
        // Busy state belongs to the workspace that was shown, so it ends when another one is shown.
        ShowBusy(false);
        // The event carries CurrentWorkspace, which by now already holds the new value.
        WorkspaceChanged?.Invoke(this, CurrentWorkspace);
    }

    private async Task<bool> KeyPressMessageHandler(KeyboardKeyPressMessageAsync message)
    {
        await KeyboardShortcutHandler(message.Key);

        return false;
    }

    /// <summary>
    /// Enter resets the preview and returns at once. The s case matches only while the keyboard
    /// service reports Ctrl as held. Any other key falls through, and every path returns false.
    /// </summary>
    private async Task<bool> KeyboardShortcutHandler(KeyboardKey key)
    {
        bool ctrlPressed = _KeyboardService.CtrlPressed();

        switch (key)
        {
            case KeyboardKey.Enter:
                Trace.TraceInformation($"{KeyboardKey.Enter} recognized");
                ResetPreview();
                return false;

            case KeyboardKey.s when ctrlPressed:
                Trace.TraceInformation($"Ctrl + {KeyboardKey.s} recognized");
                break;
        }

        await Task.CompletedTask;

        return false;
    }

    /// <summary>
    /// When starting, the text is set before the flag, so a view that shows its busy display on
    /// IsBusy already has the message. When ending, the flag drops first and the text is cleared
    /// afterwards.
    /// </summary>
    private void ShowBusy(bool busy, string message = "")
    {
        if (busy)
        {
            BusyMessage = message;
            IsBusy = true;
        }
        else // end busy
        {
            IsBusy = false;
            BusyMessage = "";
        }
    }

    /// <summary>
    /// The reset runs only when the preview layer's command reports that it can run with a null
    /// parameter.
    /// </summary>
    private void ResetPreview()
    {
        var command = PreviewLayerViewModel.ResetPreviewCommand;
        if (command.CanExecute(null))
            command.Execute(null);
    }

    /// <summary>
    /// The trace is written only when the receiver was actually added.
    /// </summary>
    public void RegisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver)
    {
        if (_CommandReceiver.Contains(commandReceiver)) return;
        _CommandReceiver.Add(commandReceiver);

        Trace.TraceInformation("'" + commandReceiver.GetType().Name + "' registered as editor command receiver");
    }

    /// <summary>
    /// Removing a receiver that was never registered does nothing and writes no trace.
    /// </summary>
    public void UnregisterCommandReceiver(IMacroEditorCommandReceiver commandReceiver)
    {
        if (!_CommandReceiver.Contains(commandReceiver)) return;
        _CommandReceiver.Remove(commandReceiver);

        Trace.TraceInformation("'" + commandReceiver.GetType().Name + "' unregistered as editor command receiver");
    }

    #region Receiver

    /// <summary>
    /// Each handler forwards only the payload its Raise method needs; ImportPage, ExportAllPages,
    /// Save, CheckCachesInSync, CheckForIssues and EditorItemCacheUpdated carry none.
    /// </summary>
    public void Receive(AddNewPageMessage message) => RaiseAddNewPageMessage(message.Page);
    public void Receive(ChangeWorkspaceMessage message) => RaiseChangeWorkspace(message.Data);
    public void Receive(CheckCachesInSyncMessage message) => RaiseCheckCachesInSync();
    public void Receive(CheckForIssuesMessage message) => RaiseCheckForIssues();
    public void Receive(ClearPageMessage message) => RaiseClearPage(message.PageWrapper);
    public void Receive(EditorItemCacheUpdatedMessage message) => RaiseEditorItemCacheUpdated();
    public void Receive(ExportAllPagesMessage message) => RaiseExportAllPages();
    public void Receive(ExportPageMessage message) => RaiseExportPage(message.Page);
    public void Receive(ImportPageMessage message) => RaiseImportPage();
    public void Receive(ReloadPageMessage message) => RaiseReloadPage(message.PageWrapper);
    public void Receive(RemovePageMessage message) => RaiseRemovePage(message.Page);
    public void Receive(SaveCurrentConfigurationMessage message) => RaiseSave();
    public void Receive(ShowIssuesForPageMessage message) => RaiseShowIssuesForPage(message.Page);
    public void Receive(UpdatePagePropertiesMessage message) => RaiseUpdatePageProperties(message.Page);

    #endregion

    #region Raise

    /// <summary>
    /// Each Raise method calls the same method on every registered receiver in turn. A receiver
    /// that throws stops the loop for the ones after it. A receiver must not register or unregister
    /// during the loop, because changing a HashSet while it is enumerated throws
    /// InvalidOperationException.
    /// </summary>
    private void RaiseSave()
    {
        foreach (var receiver in _CommandReceiver) receiver.Save();
    }

    private void RaiseEditorItemCacheUpdated()
    {
        foreach (var receiver in _CommandReceiver) receiver.EditorItemCacheUpdated();
    }

    private void RaiseChangeWorkspace(ChangeEditorWorkspaceData instruction)
    {
        foreach (var receiver in _CommandReceiver) receiver.ChangeWorkspace(instruction);
    }

    /// <summary>
    /// Called only from ActivateWorkspace, never from a message, so receivers learn of a completed
    /// switch only after this manager has activated the workspace.
    /// </summary>
    private void RaiseWorkspaceChanged(ChangeEditorWorkspaceData instruction)
    {
        foreach (var receiver in _CommandReceiver) receiver.WorkspaceChanged(instruction);
    }

    private void RaiseAddNewPageMessage(EditorPage? page)
    {
        foreach (var receiver in _CommandReceiver) receiver.AddPage(page);
    }

    private void RaiseExportPage(EditorPage page)
    {
        foreach (var receiver in _CommandReceiver) receiver.ExportPage(page);
    }

    private void RaiseExportAllPages()
    {
        foreach (var receiver in _CommandReceiver) receiver.ExportAllPages();
    }

    private void RaiseImportPage()
    {
        foreach (var receiver in _CommandReceiver) receiver.ImportPage();
    }

    private void RaiseUpdatePageProperties(EditorPage page)
    {
        foreach (var receiver in _CommandReceiver) receiver.UpdatePageProperties(page);
    }

    private void RaiseClearPage(EditorPageWrapper wrapper)
    {
        foreach (var receiver in _CommandReceiver) receiver.ClearPage(wrapper);
    }

    private void RaiseReloadPage(EditorPageWrapper wrapper)
    {
        foreach (var receiver in _CommandReceiver) receiver.ReloadPage(wrapper);
    }

    private void RaiseRemovePage(EditorPage? page)
    {
        foreach (var receiver in _CommandReceiver) receiver.RemovePage(page);
    }

    private void RaiseCheckCachesInSync()
    {
        foreach (var receiver in _CommandReceiver) receiver.CheckCachesInSync();
    }

    private void RaiseCheckForIssues()
    {
        foreach (var receiver in _CommandReceiver) receiver.CheckForIssues();
    }

    private void RaiseShowIssuesForPage(EditorPage? page)
    {
        foreach (var receiver in _CommandReceiver) receiver.ShowIssuesForPage(page);
    }

    #endregion

    /// <summary>
    /// Empty means no flyout fits, so nothing is opened. Any other type is delivered by calling the
    /// flyout view model's Receive directly instead of going through the messenger.
    /// </summary>
    public void OpenItemSelectionFlyout(EditorItemFlyoutMenuType menuType)
    {
        if (menuType == EditorItemFlyoutMenuType.Empty) return;

        var message = new OpenEditorItemFlyoutMessage(menuType, true);

        EditorItemFlyoutMenuViewModel.Receive(message);
    }

    public void OpenItemSelectionFlyout(IEditorWorkspaceItem item)
    {
        // The first matching arm wins, so an item that implements several of these interfaces gets
        // the flyout of the earliest one. Custom visualisation and plain macro items both open the
        // simulation models list. An unmatched item maps to Empty and opens nothing.
        EditorItemFlyoutMenuType editorItemFlyoutMenuType = item switch
        {
            IDataKonfigEditorItem => EditorItemFlyoutMenuType.Variables,
            ICustomVisuMacroEditorItem => EditorItemFlyoutMenuType.SimulationModels,
            IMacroEditorItem => EditorItemFlyoutMenuType.SimulationModels,
            ITextAnnotationEditorItem => EditorItemFlyoutMenuType.Annotations,
            _ => EditorItemFlyoutMenuType.Empty
        };

        OpenItemSelectionFlyout(editorItemFlyoutMenuType);
    }

    /// <summary>
    /// Only the item selection flyout is closed; other flyout flags are left as they are.
    /// </summary>
    public void CloseFlyouts()
    {
        EditorItemFlyoutMenuViewModel.IsFlyoutOpen = false;
    }

    #region Messages

    /// <summary>
    /// Being async void, this handler lets the sender go on once the first await starts, and the
    /// sender cannot observe exceptions from OpenWorkspace.
    /// </summary>
    public async void Receive(OpenWorkspaceForEditorPageMessage message)
    {
        EditorPageWrapper? pageWrapper = message.EditorPageWrapper;
        if (pageWrapper is null) return;

        await OpenWorkspace(pageWrapper, message.Manager);
    }

    public void Receive(InitialiseEditorCacheMessage message) { }

    /// <summary>
    /// When the message ends the busy state, its text is dropped and BusyMessage is cleared.
    /// </summary>
    public void Receive(WorkspaceIsBusyMessage message)
    {
        IEditorWorkspace? messageWorkspace = message.Workspace;
        if (messageWorkspace != CurrentWorkspace) return;

        ShowBusy(message.IsBusy, message.Message);
    }

    /// <summary>
    /// Without a shown workspace the rename is ignored.
    /// </summary>
    public void Receive(UpdateWorkspaceItemInfoNameMessage message)
    {
        if (CurrentWorkspace == null) return;
        CurrentWorkspace.UpdateWorkspaceItemInfoName(message.Item);
    }

    /// <summary>
    /// The workspace is always loaded first. If the page is not active yet, the given manager
    /// activates it, or this instance does when none is given. If the page is active but has no
    /// parent id or only a blank one, nothing is shown. With the parent "ActivePageMaster" this
    /// instance activates it. Any other parent means only the page is highlighted. Example: an
    /// active page whose parent id is "x" is highlighted, but CurrentWorkspace stays unchanged.
    /// </summary>
    private async Task OpenWorkspace(EditorPageWrapper? pageWrapper, IEditorWorkspaceManager? manager)
    {
        if (pageWrapper is null) return;

        IEditorWorkspace workspace = await _EditorWorkspaceService.LoadWorkspace(pageWrapper);

        if (!_ActivePagesService.ContainsActivePage(pageWrapper))
        {
            if (manager is not null)
            {
                await manager.ActivateWorkspace(pageWrapper, workspace);
            }
            else
            {
                await ActivateWorkspace(pageWrapper, workspace);
            }
            return;
        }

        if (!_ActivePagesService.TryGetParent(pageWrapper, out string? parentId) || string.IsNullOrWhiteSpace(parentId))
            return;

        if (parentId == "ActivePageMaster")
        {
            await ActivateWorkspace(pageWrapper, workspace);
            return;
        }

        HighlightPage(pageWrapper);
    }

    /// <summary>
    /// The margin is adjusted only after CurrentWorkspace is set, because the margin handler
    /// ignores any workspace that is not the current one. Assigning CurrentWorkspace runs
    /// OnCurrentWorkspaceChanged, which clears the busy state and raises WorkspaceChanged;
    /// assigning the instance that is already current raises neither. Receivers are notified last
    /// and get the workspace manager the service reports as active.
    /// </summary>
    public async Task ActivateWorkspace(EditorPageWrapper? pageWrapper, IEditorWorkspace workspace)
    {
        if (pageWrapper is null) return;

        AddPageToActivePages(pageWrapper);

        CurrentWorkspace = workspace;
        CurrentPageHeader = pageWrapper.Header;

        HighlightPage(pageWrapper);

        AdjustFlyoutMargins(workspace);

        RaiseWorkspaceChanged(new ChangeEditorWorkspaceData(pageWrapper.WorkspaceType, pageWrapper.Page, pageWrapper.ContentPosition, _EditorWorkspaceService.ActiveWorkspaceManager));

        await Task.CompletedTask;
    }

    /// <summary>
    /// Wraps a page, possibly null, with EditorPageWrapper.FromPage and hands it to the wrapper
    /// overload.
    /// </summary>
    private void AddPageToActivePages(EditorPage? page = null)
    {
        AddPageToActivePages(EditorPageWrapper.FromPage(page));
    }

    /// <summary>
    /// Delivered by calling the active pages view model's Receive directly, so it is handled before
    /// this method returns.
    /// </summary>
    private void AddPageToActivePages(EditorPageWrapper pageWrapper)
    {
        var message = new AddPageToActivePagesMessage(pageWrapper);
        ActivePagesViewModel.Receive(message);
    }

    /// <summary>
    /// Broadcast through the messenger, so every recipient of HighlightPageMessage can mark the
    /// page.
    /// </summary>
    private void HighlightPage(EditorPageWrapper pageWrapper)
    {
        Messenger.Send(new HighlightPageMessage(pageWrapper));
    }

    /// <summary>
    /// The margin is not set here: the message goes through the messenger and comes back to this
    /// instance's Receive, where the current workspace check applies. Example: a mode whose
    /// HasSecondEditorBar is true gives the 81 margin.
    /// </summary>
    private void AdjustFlyoutMargins(IEditorWorkspace? workspace)
    {
        if (workspace is null) return;

        CurrentEditorMode mode = workspace.CurrentMode;
        bool withSecondBar = mode.HasSecondEditorBar();

        Messenger.Send(new ChangeFlyoutMarginMessage(workspace, withSecondBar));
    }

    #endregion // Messages
    #endregion // Methods
}
