/*
 * Base for entries that record one removed workspace item. The constructor derives the action type
 * from the item's interface, and undo adds the same item object back at the position it still
 * reports. GetActionData reports that position as the old coordinates only.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public abstract class RemovedItem : EditorActionHistoryItem
{
    public IEditorWorkspaceItem Item { get; }
    public EditorDetailItem? DetailItem => BuildDetailItem(Item);

    protected RemovedItem(IEditorWorkspaceItem item)
    {
        Item = item;
        // Checked in order, so an item matching several interfaces gets the first; any other kind
        // throws InvalidOperationException.
        ActionType = item switch
        {
            IDataKonfigEditorItem => HistoryEditorAction.RemovedVariable,
            IMacroEditorItem => HistoryEditorAction.RemovedFunction,
            IAnnotationEditorItem => HistoryEditorAction.RemovedAnnotation,
            _ => throw new InvalidOperationException()
        };
    }

    protected async Task UndoWorkspaceItem(IEditorWorkspace workspace)
    {
        var args = new AddWorkspaceItemArgs
        {
            TrackActivity = false,
        };
        // The position is read from the item itself, so it must still hold where the item stood
        // when it was removed.
        var pos = Item.Position;
        workspace.AddWorkspaceItem(Item, pos, args);
        await Task.CompletedTask;
    }

    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        await UndoWorkspaceItem(workspace);
        return true;
    }

    public override HistoryActivityData GetActionData()
    {
        HistoryActivityData actionData = new();

        var position = Item.Position;
        var data = Item.GetDataItem();
        data.XOld = position.X;
        data.YOld = position.Y;
        actionData.RemovedItems.Add(data);

        return actionData;
    }
}
