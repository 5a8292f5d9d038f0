/*
 * Tracks one history per editor workspace and sends a workspace's undo entries to the simulation
 * API for a page. Register must run before SaveHistory has anything to send; it creates the
 * history once and attaches it to the workspace. Unregister and ClearHistories drop or empty the
 * tracked histories.
 */
using System.Diagnostics;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Mapper;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Services;

public class EditorWorkspaceHistoryService : IEditorWorkspaceHistoryService
{
    private readonly ISimulationApiService _ApiService;

    /// <summary>
    /// Keyed by the workspace object, so lookups follow that type's equality, and each workspace
    /// has at most one history.
    /// </summary>
    public Dictionary<IEditorWorkspace, IEditorWorkspaceHistory> RegisteredWorkspaces { get; } = [];


    public EditorWorkspaceHistoryService(ISimulationApiService apiService)
    {
        _ApiService = apiService;
    }

    public async Task<bool> SaveHistory(EditorPage page, IEditorWorkspace workspace)
    {
        Guid editorPageId = page.PageId;

        if (!RegisteredWorkspaces.TryGetValue(workspace, out var history))
        {
            Trace.TraceInformation("Found no pending history for workspace");
            // A workspace that was never registered counts as success, so the caller sees nothing
            // to save rather than an error.
            return true;
        }

        var undoHistory = history.UndoHistory.ToList();
        List<AddEditorPageHistoryElementDto> dtos = new(undoHistory.Count);
        foreach (var historyItem in undoHistory)
        {
            AddEditorPageHistoryElementDto dto = historyItem.ToDto();
            dtos.Add(dto);
        }

        AddHistoryElementsForEditorPageDto historyDto = new(editorPageId, dtos);

        try
        {
            await _ApiService.EditorPageHistory.UpsertPageHistory(historyDto);

            return true;
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Error while saving history: {ex}");
            // An API failure is logged and reported as false instead of thrown. This method leaves
            // the history unchanged either way.
            return false;
        }
    }

    public void ClearHistories()
    {
        foreach (var (_, editorWorkspaceHistory) in RegisteredWorkspaces)
        {
            editorWorkspaceHistory.ClearHistory();
        }

        // Entries stay registered and only their contents are emptied, so the logged count covers
        // all registered workspaces.
        Trace.TraceInformation($"Cleared history for {RegisteredWorkspaces.Count} workspaces");
    }

    public IEditorWorkspaceHistory Register(IEditorWorkspace workspace)
    {
        if (!RegisteredWorkspaces.TryGetValue(workspace, out var history))
        {
            history = new EditorWorkspaceHistory(workspace);
            RegisteredWorkspaces.Add(workspace, history);
            // Runs only on the first registration. A repeated Register returns the existing
            // history and leaves workspace.History as it is.
            workspace.History = history;
        }

        return history;
    }

    public void Unregister(IEditorWorkspace workspace, bool clear = false)
    {
        if (RegisteredWorkspaces.TryGetValue(workspace, out var history) && clear)
        {
            history.ClearHistory();
        }

        // Removal happens whether or not clear is set, and removing an unknown workspace does
        // nothing.
        RegisteredWorkspaces.Remove(workspace);
    }
}
