/*
 * Keeps an undo stack and a redo stack of editor actions for one workspace, and moves each item
 * between them only when that item's own UndoAsync or RedoAsync reports success against the
 * workspace. Recording a new action empties the redo stack. Add, ClearHistory and each successful
 * undo or redo raise HistoryUpdated, so listeners can refresh CanUndo and CanRedo.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.Utility;

public class EditorWorkspaceHistory(IEditorWorkspace workspace) : IEditorWorkspaceHistory
{
    public Stack<EditorActionHistoryItem> UndoHistory { get; } = new();
    public Stack<EditorActionHistoryItem> RedoHistory { get; } = new();
    
    public event EventHandler? HistoryUpdated;
    
    public IEditorWorkspace Workspace { get; } = workspace;

    public void Add(EditorActionHistoryItem historyItem)
    {
        // A new action starts a fresh branch, so actions undone earlier can no longer be redone on
        // top of it.
        UndoHistory.Push(historyItem);
        RedoHistory.Clear();
        RaiseHistoryUpdated();
    }

    public bool CanUndo()
    {
        return UndoHistory.Count > 0;
    }

    public bool CanRedo()
    {
        return RedoHistory.Count > 0;
    }

    public async Task<EditorActionHistoryItem> UndoAsync()
    {
        if (!CanUndo())
            throw new InvalidOperationException("No action to undo");

        // The item is popped before its undo runs and is pushed onto the redo stack only after the
        // undo reports success.
        var latestItem = UndoHistory.Pop();
        var undone = await latestItem.UndoAsync(Workspace);
        
        if (!undone)
        {
            System.Diagnostics.Trace.TraceWarning("Failed to undo the latest action");
            throw new InvalidOperationException("Undo failed");
        }
        
        RedoHistory.Push(latestItem);
        RaiseHistoryUpdated();
        return latestItem;
    }

    /// <summary>
    /// Undoes from the newest item down to item, and item itself when includeItem is true, and
    /// returns them newest first. For example, with A on top, then B, then target C, it returns [A,
    /// B], or [A, B, C] when includeItem is true. Each step goes through UndoAsync, so
    /// HistoryUpdated fires once per item, and an exception stops the loop with the earlier undos
    /// left in place.
    /// </summary>
    public async Task<List<EditorActionHistoryItem>> UndoUntilAsync(EditorActionHistoryItem item, bool includeItem)
    {
        if (!CanUndo())
            throw new InvalidOperationException("No action to undo");

        // This check means the loop meets item before the stack runs empty.
        if (!UndoHistory.Contains(item))
            throw new InvalidOperationException("Item is not part of this history");

        List<EditorActionHistoryItem> undoneItems = [];
        var latestItem = UndoHistory.Peek();
        while (!ReferenceEquals(latestItem, item))
        {
            var undoneItem = await UndoAsync();
            undoneItems.Add(undoneItem);
            latestItem = UndoHistory.Peek();
        }

        if (includeItem)
        {
            var undoneItem = await UndoAsync();
            undoneItems.Add(undoneItem);
        }

        return undoneItems;
    }

    public async Task<EditorActionHistoryItem> RedoAsync()
    {
        if (!CanRedo())
            throw new InvalidOperationException("No action to redo");

        var latestItem = RedoHistory.Pop();
        var redone = await latestItem.RedoAsync(Workspace);
        
        if (!redone)
        {
            System.Diagnostics.Trace.TraceWarning("Failed to redo the latest action");
            throw new InvalidOperationException("Redo failed");
        }
        
        // Redo does not clear the redo stack, so the remaining redos stay available.
        UndoHistory.Push(latestItem);
        RaiseHistoryUpdated();
        return latestItem;
    }

    public void ClearHistory()
    {
        ClearUndoHistory();
        ClearRedoHistory();
        RaiseHistoryUpdated();
    }

    private void ClearUndoHistory() => ClearHistory(UndoHistory);
    private void ClearRedoHistory() => ClearHistory(RedoHistory);
    /// <summary>
    /// TrimExcess releases the spare capacity that the stack keeps after Clear.
    /// </summary>
    private static void ClearHistory(Stack<EditorActionHistoryItem> history)
    {
        history.Clear();
        history.TrimExcess();
    }
    
    private void RaiseHistoryUpdated()
    {
        HistoryUpdated?.Invoke(this, EventArgs.Empty);
    }
}
