/*
 * Keeps a flyout's list of undoable editor actions in step with whichever workspace is active. The
 * active manager comes from the workspace service on initialisation or from an
 * ActiveWorkspaceManagerChangedMessage. Setting WorkspaceManager, Workspace and History in that
 * order lets the generated change hooks move event subscriptions from old objects to new ones.
 * Each HistoryUpdated event rebuilds CurrentHistory from UndoHistory, and every listed item has
 * its detail and undo requests wired back here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using SiMon_Common.Extensions;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.ViewModels.Flyouts;

public partial class ActionHistoryViewModel : MenuFlyoutViewModel, IRecipient<ActiveWorkspaceManagerChangedMessage>
{
    /// <summary>
    /// Despite its name, it is used only to read ActiveWorkspaceManager when the flyout is
    /// initialised.
    /// </summary>
    private readonly IEditorWorkspaceService _HistoryService;

    [ObservableProperty]
    private EditorPage _CurrentPage;
    
    [ObservableProperty] 
    private IEditorWorkspaceManager _WorkspaceManager;
    
    [ObservableProperty] 
    private IEditorWorkspace _Workspace;
    
    /// <summary>
    /// Setting this runs OnHistoryChanged, which both rebinds HistoryUpdated and refills
    /// CurrentHistory.
    /// </summary>
    [ObservableProperty] 
    private IEditorWorkspaceHistory _History;
    
    /// <summary>
    /// The property is get-only, so updates clear and refill this same instance; each item in it
    /// carries handlers attached by RegisterDetailHandler.
    /// </summary>
    public ObservableCollection<EditorActionHistoryItem> CurrentHistory { get; } = new();
    public Guid Id { get; } = Guid.NewGuid();

    public ActionHistoryViewModel(IEditorWorkspaceService historyService, IMessenger messenger) : base(messenger)
    {
        _HistoryService = historyService;
    }

    /// <summary>
    /// Hook for derived classes, called after CurrentHistory is refilled and before
    /// CurrentHistoryHasElements is raised.
    /// </summary>
    protected virtual void OnHistoryCollectionChanged() {}
    
    /// <summary>
    /// Generated-property hook that runs after WorkspaceManager changes; detaching from the old
    /// manager first keeps a replaced manager from still switching this view model's workspace.
    /// </summary>
    partial void OnWorkspaceManagerChanged(IEditorWorkspaceManager? oldValue, IEditorWorkspaceManager? newValue)
    {
        if(oldValue != null)
        {
            oldValue.WorkspaceChanged -= WorkspaceChangedHandler;
        }
        
        if(newValue != null)
        {
            newValue.WorkspaceChanged += WorkspaceChangedHandler;
        }
    }
    
    partial void OnHistoryChanged(IEditorWorkspaceHistory? oldValue, IEditorWorkspaceHistory? newValue)
    {
        if(oldValue != null)
        {
            oldValue.HistoryUpdated -= HistoryUpdatedHandler;
        }
        
        // A null history only drops the old subscription; CurrentHistory keeps whatever it held.
        if(newValue == null)
            return;
        
        // The list is filled before subscribing, so the new history's contents show even if it
        // never raises HistoryUpdated.
        UpdateHistory(newValue);
        
        newValue.HistoryUpdated += HistoryUpdatedHandler;
    }

    public override string FlyoutHeader => "Action history";
    public override DialogIconKind FlyoutHeaderIcon => DialogIconKind.History;
    
    public bool CurrentHistoryHasElements => CurrentHistory.Count > 0;
    
    public override async Task<bool> InitialiseFlyoutData(object? data = null)
    {
        if (data is not IEditorWorkspace workspace)
            return false;
        
        // The data argument only decides success; the manager bound is always the service's active
        // one, not one taken from the passed workspace.
        UpdateWorkspaceManager(_HistoryService.ActiveWorkspaceManager);
        
        await Task.CompletedTask;
        return true;
    }
    
    public void Receive(ActiveWorkspaceManagerChangedMessage message)
    {
        var manager = message.WorkspaceManager;
        // No need to do it again
        if(ReferenceEquals(manager, WorkspaceManager))
            return;
        
        UpdateWorkspaceManager(manager);
    }
    
    [RelayCommand]
    private async Task UndoLatest()
    {
        var history = History;
        if(history is null)
            return;
        
        if(history.CanUndo())
            await history.UndoAsync();
    }
    
    /// <summary>
    /// Order matters: each assignment feeds the next, and the History assignment is what triggers
    /// the list refresh; a null manager clears all three.
    /// </summary>
    private void UpdateWorkspaceManager(IEditorWorkspaceManager? manager)
    {
        WorkspaceManager = manager;
        Workspace = manager?.CurrentWorkspace;
        History = Workspace?.History;
    }
    
    private void WorkspaceChangedHandler(object? sender, IEditorWorkspace? e)
    {
        Workspace = e;
        History = e?.History;
    }
    
    private void HistoryUpdatedHandler(object? sender, EventArgs e)
    {
        if(sender is not IEditorWorkspaceHistory history)
            return;
        
        Trace.TraceInformation("History was updated");
        UpdateHistory(history);
    }

    private void UpdateHistory(IEditorWorkspaceHistory history)
    {
        var history2 = history.UndoHistory;
        
        // Handlers come off the old items before the clear, so items dropped from the list no
        // longer reach OpenDetailsHandler or UndoHandler.
        UnregisterDetailHandler(CurrentHistory);
        CurrentHistory.Clear();
        CurrentHistory.AddRange(history2);
        RegisterDetailHandler(CurrentHistory);
        
        OnHistoryCollectionChanged();
        // CurrentHistoryHasElements is computed from the collection and raises no notification of
        // its own, so it is raised here by hand.
        OnPropertyChanged(nameof(CurrentHistoryHasElements));
        Trace.TraceInformation($"History updated, has now {CurrentHistory.Count} elements");
    }
    
    private void RegisterDetailHandler(IEnumerable<EditorActionHistoryItem> historyItems)
    {
        foreach (var historyItem in historyItems)
        {
            UpdateHandlers(historyItem);
        }
    }
    
    private void UnregisterDetailHandler(IEnumerable<EditorActionHistoryItem> historyItems)
    {
        foreach (var historyItem in historyItems)
        {
            UpdateHandlers(historyItem, false);
        }
    }
    
    private void UpdateHandlers(EditorActionHistoryItem historyItem, bool register = true)
    {
        if(register)
        {
            historyItem.RequestDetails += OpenDetailsHandler;
            historyItem.RequestUndo += UndoHandler;
        }
        else
        {
            historyItem.RequestDetails -= OpenDetailsHandler;
            historyItem.RequestUndo -= UndoHandler;
        }
    }
    
    private void OpenDetailsHandler(object? sender, EventArgs e)
    {
        if(sender is not EditorActionHistoryItem historyItem)
            return;
        
        Messenger.Send(new OpenEditorActionDetailsMessage(historyItem));
    }
    
    /// <summary>
    /// Undoes relative to the clicked item. With UndoChangesBefore set, UndoUntilAsync gets the
    /// item and the negation of UndoOnlyChangesBefore, so only-before true passes false. Otherwise
    /// only the latest action is undone, whichever item raised the request.
    /// </summary>
    private async void UndoHandler(object? sender, UndoEventArgs e)
    {
        if(sender is not EditorActionHistoryItem historyItem)
            return;
        
        var history = History;
        if(history is null)
            return;
        
        if (e.UndoChangesBefore)
        {
            if (e.UndoOnlyChangesBefore)
            {
                await history.UndoUntilAsync(historyItem, false);
            }
            else
            {
                await history.UndoUntilAsync(historyItem, true);
            }
        }
        else
        {
            if(history.CanUndo())
                await history.UndoAsync();
        }
    }
}
