/*
 * Base for the editor's history entries: it stamps the UTC time of creation, holds the action type
 * that subclasses set in their constructors, and exposes observable state plus generated commands.
 * The commands only raise events, RequestDetails or RequestUndo with flags, so whoever listens
 * carries out any multi-step undo. Subclasses override UndoAsync and GetActionData and can use the
 * helpers to build detail rows.
 */
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public abstract partial class EditorActionHistoryItem : ObservableObject
{
    public event EventHandler? RequestDetails;
    public event EventHandler<UndoEventArgs>? RequestUndo;

    public bool CanUndo { get; protected set; } = true;

    public DateTime Performed { get; }

    public HistoryEditorAction ActionType { get; protected set; }

    public bool ActionTypeIsGroupable => !ActionTypeIsUnary;

    /// <summary>
    /// Only dragging moves and single-item resizes count as unary; every other action type is
    /// groupable, as ActionTypeIsGroupable is the plain negation.
    /// </summary>
    public bool ActionTypeIsUnary => ActionType switch
    {
        HistoryEditorAction.MovedItemsByDragging or
        HistoryEditorAction.ResizeSingleItem => true,

        _ => false
    };

    public bool HasDetails { get; protected set; }

    protected EditorActionHistoryItem()
    {
        Performed = DateTime.UtcNow;
    }

    /// <summary>
    /// The default returns false when CanUndo is cleared and otherwise true without touching the
    /// workspace.
    /// </summary>
    public virtual async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        if(!CanUndo) return false;
        await Task.CompletedTask;
        return true;
    }
    public virtual async Task<bool> RedoAsync(IEditorWorkspace workspace)
    {
        await Task.CompletedTask;
        return true;
    }

    protected void RaiseDetailsRequest()
    {
        RequestDetails?.Invoke(this, EventArgs.Empty);
    }

    protected void RaiseUndoUntilRequest(bool changesBefore, bool exclusive)
    {
        RequestUndo?.Invoke(this, new UndoEventArgs
        {
            UndoChangesBefore = changesBefore,
            UndoOnlyChangesBefore = exclusive
        });
    }

    [RelayCommand]
    private void ShowDetails() => RaiseDetailsRequest();

    /// <summary>
    /// The generated command asks to undo the changes before this entry with the exclusive flag
    /// off; the Exclusive variant below sets it on.
    /// </summary>
    [RelayCommand]
    private void TryUndoUntil() => RaiseUndoUntilRequest(true, false);
    [RelayCommand]
    private void TryUndoUntilExclusive() => RaiseUndoUntilRequest(true, true);

    public abstract HistoryActivityData GetActionData();

    #region Helper

    protected static List<EditorDetailItem> BuildDetailItems(IEnumerable<IEditorWorkspaceItem> workspaceItems)
    {
        List<EditorDetailItem> details = [];

        foreach(var item in workspaceItems)
        {
            var detailItem = BuildDetailItem(item);

            // Any item that is neither a data nor a macro item maps to null and is skipped, so the
            // list can be shorter than the input.
            if(detailItem is null)
                continue;

            details.Add(detailItem);
        }

        return details;
    }

    protected static EditorDetailItem? BuildDetailItem(IEditorWorkspaceItem workspaceItem)
        => workspaceItem switch
        {
            IDataKonfigEditorItem data => new VariableDetailItem(data.DisplayName),
            IMacroEditorItem macro => new FunctionDetailItem(macro.UsedMacroTemplate.sName),
            _ => null
        };

    #endregion
}
