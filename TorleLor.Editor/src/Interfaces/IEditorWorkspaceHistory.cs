/*
 * Undo and redo history for one workspace, kept in two Stack instances, so the most recently
 * pushed entry is undone first. HistoryUpdated notifies listeners.
 */
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.Interfaces;

public interface IEditorWorkspaceHistory
{
    IEditorWorkspace Workspace { get; }
    Stack<EditorActionHistoryItem> UndoHistory { get; }
    Stack<EditorActionHistoryItem> RedoHistory { get; }
    event EventHandler? HistoryUpdated;
    public bool CanUndo();
    public bool CanRedo();
    public Task<EditorActionHistoryItem?> UndoAsync();
    Task<List<EditorActionHistoryItem>?> UndoUntilAsync(EditorActionHistoryItem item, bool includeItem);
    public Task<EditorActionHistoryItem?> RedoAsync();
    public void Add(EditorActionHistoryItem historyItem);
    public void ClearHistory();
}
