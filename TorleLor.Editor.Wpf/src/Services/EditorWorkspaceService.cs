using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.DataStructures;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages;
using SiMon_CommonControls.WPF.Business;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Controls;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Services;

#nullable enable

/// <summary>
/// Main access service for all workspace components
/// Handles registration of new workspaces and data sharing with workspaces
/// </summary>
public class EditorWorkspaceService : ObservableRecipient,
  IEditorWorkspaceService,
  IRecipient<RefreshItemReferencesMessage>,
  IRecipient<ActiveWorkspaceManagerChangedMessage>,
  IRecipient<RefreshDatakonfigInputsMessage>
{
  private readonly SiMon_Classes.clsCacheBase _PrinomexCache;
  private readonly ICacheService _MacroEditorCacheService;
  private readonly IPageService _PageService;
  private readonly IBasicDialogService _DialogService;
  private readonly IMessenger _Messenger;
  private readonly IEditorItemServiceManager _ServiceManager;
  private readonly IEditorWorkspaceHistoryService _HistoryService;
  private readonly Microsoft.Extensions.Configuration.IConfiguration _Configuration;
  private readonly IImageHandlerService _ImageHandlerService;
  private readonly SiMon_Classes.ILogger? _Logger;

  /// <summary>
  /// Each page maps to exactly one cached workspace bundle, and lookups work in both directions.
  /// </summary>
  private readonly BiDictionary<EditorPage, CachedWorkspaceData> _CachedWorkspaces = [];
  private readonly List<IEditorWorkspaceManager> _RegisteredWorkspaceManagers = [];
  /// <summary>
  /// This maps a block ID to its short name. It is shared by reference with the workspaces when
  /// their blockers are updated.
  /// </summary>
  public readonly Dictionary<Guid, string> _DataKonfigsWithSetInput = [];

  private bool _PagesAnalysed = false;
  private int _PageCountDuringLastAnalysis = 0;

  public EditorWorkspaceService(
    SiMon_Classes.clsCacheBase prinomexCache,
    IPageService pageService,
    IBasicDialogService dialogService,
    IMessenger messenger,
    IEditorItemServiceManager serviceManager,
    IEditorWorkspaceHistoryService historyService,
    ICacheService cacheService,
    Microsoft.Extensions.Configuration.IConfiguration configuration,
    IImageHandlerService imageHandlerService,
    SiMon_Classes.ILogger? logger = null) : base(messenger)
  {
    _MacroEditorCacheService = cacheService;
    _PrinomexCache = prinomexCache;
    _PageService = pageService;
    _DialogService = dialogService;
    _Messenger = messenger;
    _ServiceManager = serviceManager;
    _HistoryService = historyService;
    _Configuration = configuration;
    _ImageHandlerService = imageHandlerService;
    _Logger = logger;
    // Activating the recipient registers all of the IRecipient handlers with the messenger given
    // to the base class.
    IsActive = true;
  }

  public IEditorWorkspaceManager? ActiveWorkspaceManager { get; private set; }

  public void Receive(ActiveWorkspaceManagerChangedMessage message)
  {
    var foundWorkspaceManager = message.WorkspaceManager;
    if (ActiveWorkspaceManager == foundWorkspaceManager)
      return;

    ActiveWorkspaceManager = foundWorkspaceManager;

    Trace.TraceInformation("Active workspace manager has changed");
  }

  public void Receive(RefreshItemReferencesMessage message)
  {
    var triggerMacros = message.TriggerMacros;
    foreach (var (page, data) in _CachedWorkspaces)
    {
      var workspace = data.Workspace;
      workspace.SetConnectionReferences(triggerMacros);
    }
  }

  /// <summary>
  /// This is async void because it is a messenger callback. Exceptions thrown after the first await
  /// are not observed by the sender.
  /// </summary>
  public async void Receive(RefreshDatakonfigInputsMessage message)
  {
    if (_DataKonfigsWithSetInput is null || message is null)
      return;

    var isBasicRefresh = message.IsBasicRefresh;
    if (isBasicRefresh)
    {
      await RefreshDatakonfigInputBlockers();
      return; // break out and discard the rest
    }

    var removeItem = message.IsRemoval;
    var datakonfigID = message.DKItemID;
    var datakonfigSName = message.DKSName;

    if (removeItem)
    {
      // A removal of an ID that was never tracked returns without refreshing the workspaces. The
      // refresh only runs when the set actually changed.
      if (!_DataKonfigsWithSetInput.Remove(datakonfigID))
        return;
    }
    else
    {
      // Adds without a short name are ignored, so the dictionary never holds a blank name.
      if (string.IsNullOrWhiteSpace(datakonfigSName))
        return;

      if (!_DataKonfigsWithSetInput.TryAdd(datakonfigID, datakonfigSName))
        return; // the datakonfig is already in the dictionary, so break out early and do nothing else
    }

    // now trigger the refresh to blockers
    await RefreshDatakonfigInputBlockers();
  }

  /// <summary>
  /// This pushes the shared dictionary to every cached workspace in turn. Each await finishes
  /// before the next workspace is updated.
  /// </summary>
  private async Task RefreshDatakonfigInputBlockers()
  {
    foreach (var cachedWorkspace in _CachedWorkspaces)
    {
      var workspaceData = cachedWorkspace.Item2;
      var workspace = workspaceData.Workspace;
      await workspace.UpdateDatakonfigInputBlockers(_DataKonfigsWithSetInput);
    }
  }

  public void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager)
  {
    Trace.TraceInformation("A new workspace manager has registered");
    workspaceManager.WorkspaceChanged += WorkspaceManager_WorkspaceChanged;
    _RegisteredWorkspaceManagers.Add(workspaceManager);
  }

  public void UnregisterWorkspaceManager(IEditorWorkspaceManager workspaceManager)
  {
    Trace.TraceInformation("A workspace manager was unregistered");
    // The handler is detached before the manager is removed, so the service keeps no subscription
    // that could hold the manager alive.
    workspaceManager.WorkspaceChanged -= WorkspaceManager_WorkspaceChanged;
    _RegisteredWorkspaceManagers.Remove(workspaceManager);

    // The active reference is cleared so that no stale manager stays exposed after it has been
    // unregistered.
    if (ActiveWorkspaceManager == workspaceManager)
      ActiveWorkspaceManager = null;
  }

  private void WorkspaceManager_WorkspaceChanged(object? sender, IEditorWorkspace? workspace)
  {
    if (workspace is null)
      return;

    var workspaceInfo = GetWorkspaceInfo(workspace);
    Trace.TraceInformation($"Workspace for workspace manager has changed, active workspace is now: {workspaceInfo}");
  }

  /// <summary>
  /// Loads a workspace for a page or loads a cached one
  /// </summary>
  /// <param name="pageWrapper"></param>
  /// <param name="forceReload">If set to true, any cached workspace will be ignored and overwritten</param>
  /// <param name="finishLoading">If set to true, the loading will be finished in the same run, otherwise the caller has to call <see cref="FinishLoading(IEditorWorkspace)"/> after datakonfig prerequisites if required</param>
  /// <returns></returns>
  public async Task<IEditorWorkspace?> LoadWorkspace(EditorPageWrapper? pageWrapper, bool forceReload = false, bool finishLoading = true, IProgress<SiMon_Classes.clsDateString>? progress = null)
  {
    if (pageWrapper is null)
      return null;

    // The page-count check has to run before the analysis flag is tested, otherwise added or
    // removed pages would not trigger a new analysis.
    CheckIfCurrentPageCountIsDifferent();
    if (!_PagesAnalysed)
      await AnalysePagesForDatakonfigInputs();

    return await LoadWorkspace(pageWrapper.Page, forceReload, finishLoading, progress);
  }

  /// <summary>
  /// Loads a workspace for a page or loads a cached one
  /// </summary>
  /// <param name="page"></param>
  /// <param name="forceReload">If set to true, any cached workspace will be ignored and overwritten</param>
  /// <param name="finishLoading">If set to true, the loading will be finished in the same run, otherwise the caller has to call <see cref="FinishLoading(IEditorWorkspace)"/> after datakonfig prerequisites if required</param>
  /// <returns>If finish loading is set to false, it will return a valid workspace, but the datakonfigs references may be missing</returns>
  public async Task<IEditorWorkspace?> LoadWorkspace(EditorPage? page, bool forceReload = false, bool finishLoading = true, IProgress<SiMon_Classes.clsDateString>? progress = null)
  {
    if (page is null)
      return null;

    // A cached workspace is reused unless a reload is forced. Even on reuse its blockers are
    // refreshed, because the tracked set may have changed while the page was inactive.
    if (_CachedWorkspaces.TryGetValueByKey1(page, out var cachedWorkspaceData))
    {
      if (!forceReload)
      {
        // only update the blocker references
        var foundWorkspace = cachedWorkspaceData!.Workspace;
        await foundWorkspace.UpdateDatakonfigInputBlockers(_DataKonfigsWithSetInput);

        return foundWorkspace;
      }

      // On a forced reload the old workspace is cleaned up and dropped from the cache before the
      // replacement is built, so each page is only ever cached once.
      cachedWorkspaceData!.Workspace?.CleanUp();
      _ = _CachedWorkspaces.RemoveByKey1(page);
    }

    var itemCache = await LoadItemCacheForPage(page);
    if (itemCache is null)
    {
      TraceHelper.TraceTodo("Message for page config item cache could not load");
      return null;
    }

    // When finishLoading is false, no Loaded handler is attached, and the caller must invoke
    // FinishLoading itself.
    var workspace = CreateWorkspace(finishLoading);

    // History is registered before the items are generated, and the result is stored with the
    // cache entry.
    var history = _HistoryService.Register(workspace);
    await workspace.GenerateWorkspaceItems(itemCache, _PrinomexCache, _ServiceManager, _MacroEditorCacheService, _Configuration, _ImageHandlerService, _Logger, progress);

    // refresh the datakonfig input blockers
    await workspace.UpdateDatakonfigInputBlockers(_DataKonfigsWithSetInput);

    // only store relevant data to the cached element
    _CachedWorkspaces.Add(page, new(workspace, itemCache, history));

    return workspace;
  }

  /// <inheritdoc/>
  public async Task FinishLoading(IEditorWorkspace workspace)
  {
    if (workspace is null)
      return;

    // Workspaces are matched by reference. A workspace that is not in the cache, such as one from
    // CreateEmptyWorkspace, returns here without any connections being generated.
    var foundWorkspaceData = _CachedWorkspaces
      .Select(x => x.Item2)
      .FirstOrDefault(x => x.Workspace == workspace);

    if (foundWorkspaceData is null)
      return;

    var itemCache = foundWorkspaceData.EditorItemCache;
    var triggerMacros = GetTriggerMacros(itemCache);

    // Connections are generated from the stored item cache together with freshly built trigger
    // macros. Layer visuals are then refreshed with a null argument.
    await workspace.GenerateIOConnections(itemCache, triggerMacros);
    workspace.UpdateLayerVisuals(null);
  }

  private async Task<EditorItemCache?> LoadItemCacheForPage(EditorPage? page)
  {
    return await _PageService.LoadPageContent(page, false, true);
  }

  public List<DataKonfigTriggerMacro> GetTriggerMacros(EditorItemCache itemCache)
  {
    var serviceManager = new EditorItemCacheManagerWpf(itemCache);
    var resultEvaluator = new EditorResultEvaluator(_PrinomexCache, serviceManager);
    return resultEvaluator.CreateCustomTriggerMacroData();
  }

  /// <summary>
  /// Creates a new, empty workspace, not attached to a tab, but already registered
  /// </summary>
  /// <returns></returns>
  public IEditorWorkspace CreateEmptyWorkspace()
  {
    // The workspace is created with the finish-loading handler attached but is never added to the
    // page cache.
    return CreateWorkspace();
  }

  /// <summary>
  /// Creates and loads workspace to a new page, but does not handle tabbing
  /// </summary>
  /// <param name="addFinishLoadingHandler"></param>
  /// <returns></returns>
  private EditorWorkspace CreateWorkspace(bool addFinishLoadingHandler = true)
  {
    EditorWorkspace workspace = new()
    {
      ControlMessenger = _Messenger,
      DialogService = _DialogService,
      PageService = _PageService
    };
    RegisterWorkspaceEventHandler(workspace, addFinishLoadingHandler);

    return workspace;
  }

  /// <summary>
  /// Starts the closing process for the workspace
  /// </summary>
  /// <param name="workspace"></param>
  private void CloseWorkspace(EditorWorkspace workspace)
  {
    UnregisterWorkspaceEventHandler(workspace);
  }

  private void RegisterWorkspaceEventHandler(EditorWorkspace workspace, bool addFinishLoadingHandler = true)
  {
    workspace.EditorModeChanged += Workspace_EditorModeChanged;
    workspace.IsBusy += Workspace_IsBusy;
    workspace.ItemCacheUpdated += Workspace_ItemCacheUpdated;
    workspace.SearchHasBeenUpdated += Workspace_SearchHasBeenUpdated;
    workspace.OpenCacheAnalysisWindowRequest += Workspace_OpenCacheAnalysisWindowRequest;

    // Attaching the Loaded handler ties the connection generation to the moment the control first
    // appears in the visual tree.
    if (addFinishLoadingHandler)
      workspace.Loaded += FinishWorkspaceLoadedHandler;
  }

  private void UnregisterWorkspaceEventHandler(EditorWorkspace workspace)
  {
    workspace.EditorModeChanged -= Workspace_EditorModeChanged;
    workspace.IsBusy -= Workspace_IsBusy;
    workspace.ItemCacheUpdated -= Workspace_ItemCacheUpdated;
    workspace.SearchHasBeenUpdated -= Workspace_SearchHasBeenUpdated;
    workspace.OpenCacheAnalysisWindowRequest -= Workspace_OpenCacheAnalysisWindowRequest;

    // Unsubscribing a handler that was never attached is harmless for events, so this line is run
    // unconditionally.
    workspace.Loaded -= FinishWorkspaceLoadedHandler;
  }

  private void Workspace_OpenCacheAnalysisWindowRequest(object? sender, OpenCacheAnalysisWindowEventArgs e)
  {
    if (sender is not IEditorWorkspace workspace)
      return;

    var editorCache = workspace.EditorCache;
    if (editorCache is null)
      return;

    Messenger.Send(new OpenCacheAnalysisWindowMessage(editorCache, Enums.EditorCacheAnalysisViews.About));
  }

  private void Workspace_SearchHasBeenUpdated(object? sender, SearchHasBeenUpdatedEventArgs e)
  {
    TraceHelper.TraceTodo("In editor workspace service");
  }

  private async void FinishWorkspaceLoadedHandler(object? sender, RoutedEventArgs e)
  {
    if (sender is not EditorWorkspace workspace)
      return;

    // The handler detaches itself first, so a repeated Loaded event (for example after re-tabbing)
    // does not generate the connections a second time.
    workspace.Loaded -= FinishWorkspaceLoadedHandler;

    await FinishLoading(workspace);
  }

  private void Workspace_ItemCacheUpdated(object? sender, EventArgs e)
  {
    Messenger.Send(new EditorItemCacheUpdatedMessage());
  }

  /// <summary>
  /// The awaited CompletedTask only satisfies the async signature. The message is sent
  /// synchronously.
  /// </summary>
  private async Task Workspace_IsBusy(object? sender, BusyMessage message)
  {
    if (sender is not IEditorWorkspace workspace)
      return;

    Messenger.Send(new WorkspaceIsBusyMessage(workspace, message.IsBusy, message.Message));
    await Task.CompletedTask;
  }

  private void Workspace_EditorModeChanged(object? sender, SiMon_Classes.CurrentEditorMode e)
  {
    Trace.TraceInformation($"Workspace mode changed to {e}");
  }

  /// <summary>
  /// Returns the current item cache for the editor page
  /// </summary>
  /// <param name="page"></param>
  /// <returns></returns>
  public EditorItemCache? GetItemCache(EditorPage? page)
  {
    return page?.LoadedCache;
  }

  /// <summary>
  /// Returns the current workspace for a page, if it exists
  /// </summary>
  /// <param name="page"></param>
  /// <returns></returns>
  public IEditorWorkspace? GetWorkspace(EditorPage? page)
  {
    // Returns null both when the page is unknown and when the page is null.
    if (!_CachedWorkspaces.TryGetValueByKey1(page, out var workspaceData))
      return null;

    return workspaceData.Workspace;
  }

  /// <summary>
  /// Only the tracked inputs and the analysis state are reset. Cached workspaces and registered
  /// managers remain in place.
  /// </summary>
  public void CleanWorkspace()
  {
    _DataKonfigsWithSetInput.Clear();

    _PageCountDuringLastAnalysis = 0;
    _PagesAnalysed = false;
  }

  /// <summary>
  /// Tries to find the page for the workspace based on the cached data
  /// </summary>
  /// <param name="workspace"></param>
  /// <returns></returns>
  private EditorPage? FindPageForWorkspace(IEditorWorkspace workspace)
  {
    foreach (var (page, cachedWorkspace) in _CachedWorkspaces)
    {
      var cachedWorkspaceItem = cachedWorkspace.Workspace;
      if (workspace == cachedWorkspaceItem)
        return page;
    }

    return null;
  }

  /// <summary>
  /// Returns some basic info about workspace, especially the page it is attached to
  /// </summary>
  /// <param name="workspace"></param>
  /// <returns></returns>
  private string GetWorkspaceInfo(IEditorWorkspace workspace)
  {
    // Global workspaces are never looked up in the page cache. Paged workspaces that are not
    // cached get no header suffix.
    var isGlobalWorkspace = workspace.IsGlobalWorkspace;
    var workspaceInfo = isGlobalWorkspace ? "Global workspace" : "Paged workspace";
    if (!isGlobalWorkspace)
    {
      var page = FindPageForWorkspace(workspace);
      if (page is not null)
      {
        workspaceInfo += $": {page.PageHeader}";
      }
    }

    return workspaceInfo;
  }

  /// <summary>
  /// Initial pass to see which datakonfig inputs are connected from other datakonfigs in other pages
  /// This allows the datakonfig blocking to correctly work if the datakonfig is searched not on the active page, but on an inactive page (cached datakonfig)
  /// </summary>
  /// <returns></returns>
  private async Task AnalysePagesForDatakonfigInputs()
  {
    // The page count is taken before the loop and stored once the loop completes, so the comparison
    // in CheckIfCurrentPageCountIsDifferent uses the list that was actually analysed.
    var pages = _PageService.AvailablePages;
    var pageCount = pages.Count;

    foreach (var page in pages)
    {
      // Only pages whose cache is already loaded contribute. Pages that are not loaded yet are not
      // examined, and their blocks are not marked.
      if (page.LoadedCache is null)
        continue;

      var cache = page.LoadedCache;
      if (cache.DataKonfigData is null || cache.DataKonfigData.Count <= 0)
        continue;

      var datakonfigItems = cache.DataKonfigData;
      if (cache.ConnectionData is null || cache.ConnectionData.Count <= 0)
        continue;

      var connectionItems = cache.ConnectionData;
      foreach (var item in datakonfigItems)
      {
        await AnalyseSingleDatakonfigItemForConnectedInputs(item, connectionItems);
      }
    }

    // This is set only after every page has been processed. If an exception is thrown part way
    // through, the next load repeats the analysis.
    _PageCountDuringLastAnalysis = pageCount;
    _PagesAnalysed = true;
  }

  /// <summary>
  /// Checks if the page count has changed during analysis, requires new analysis of workspaces when changed
  /// </summary>
  private void CheckIfCurrentPageCountIsDifferent()
  {
    // This both clears and sets the flag. A change in page count since the last analysis, for
    // example 3 pages then 4, forces a new full analysis on the next load. An equal count lets a
    // stale result stand even if pages were swapped.
    _PagesAnalysed = _PageService.AvailablePages.Count == _PageCountDuringLastAnalysis;
  }

  /// <summary>
  /// Marks a block as having a set input only when exactly one connection targets its first input;
  /// zero or two or more connections leave it unmarked. Items with a null value, null inputs, a
  /// blank short name or an empty key are skipped.
  /// </summary>
  private async Task AnalyseSingleDatakonfigItemForConnectedInputs(KeyValuePair<Guid, DataKonfigItemData> item, Dictionary<Guid, ConnectionItemData> connectionItems)
  {
    if (item.Value is null || item.Value.Inputs is null || string.IsNullOrWhiteSpace(item.Value.DataKonfigSName) || item.Key == Guid.Empty)
      return;

    var dkItemInputs = item.Value.Inputs;
    var dkItemSName = item.Value.DataKonfigSName;
    var dkItemID = item.Key;

    // Only the first entry of the inputs is examined. If the inputs collection is empty, this
    // yields the default pair, and the lookup below runs with a default key.
    var dkItemInput = dkItemInputs.FirstOrDefault();
    var dkItemInputID = dkItemInput.Key;

    var foundConnectionItems = connectionItems
      .Where(x => x.Value.InputID == dkItemInputID);

    if (!foundConnectionItems.Any())
      return;

    // if the item has been found, the connection is only valid if there are 1 at most
    if (foundConnectionItems.Count() >= 2)
    {
      // it can not be 0, based on the .any() check two paragraphs above
      return;
    }

    // TryAdd keeps the first short name recorded for an ID, so a block that is already tracked is
    // left unchanged.
    _ = _DataKonfigsWithSetInput.TryAdd(dkItemID, dkItemSName);
    await Task.CompletedTask;
  }

  /// <summary>
  /// Helper class to bundle elements for each editor page
  /// </summary>
  private record CachedWorkspaceData(IEditorWorkspace Workspace, EditorItemCache EditorItemCache, IEditorWorkspaceHistory History);
}
