/*
 * Records a cut-and-paste, keeping both the items and lines that were pasted and the ones that
 * were cut. Undo first puts the cut items and lines back into the workspace and then removes the
 * pasted ones through the base routine. GetActionData reports pasted items as added and cut items
 * as removed, and writes pasted and cut lines into one connection list tagged Added or Removed.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public class CutAndPaste : CopyCutAndPaste
{
    public List<EditorItemAndPosition> CutEditorItems { get; } = [];
    public List<IIOConnection> CutEditorLines { get; } = [];

    public CutAndPaste(
        IEnumerable<EditorItemAndPosition> pastedEditorItems,
        IEnumerable<IIOConnection> pastedEditorLines,
        IEnumerable<EditorItemAndPosition> cutEditorItems,
        IEnumerable<IIOConnection> cutEditorLines)
        : base(pastedEditorItems, pastedEditorLines)
    {
        CutEditorItems.AddRange(cutEditorItems);
        CutEditorLines.AddRange(cutEditorLines);
        ActionType = HistoryEditorAction.CutAndPaste;
        CopyCutAction = CopyCutAndPasteAction.Cut;
    }

    /// <summary>
    /// Overload taking bare workspace items; each is wrapped with the one-argument
    /// EditorItemAndPosition constructor so both overloads keep the same list type.
    /// </summary>
    public CutAndPaste(
        IEnumerable<EditorItemAndPosition> pastedEditorItems,
        IEnumerable<IIOConnection> pastedEditorLines,
        IEnumerable<IEditorWorkspaceItem> cutEditorItems,
        IEnumerable<IIOConnection> cutEditorLines)
        : base(pastedEditorItems, pastedEditorLines)
    {
        CutEditorItems.AddRange(cutEditorItems.Select(static x => new EditorItemAndPosition(x)));
        CutEditorLines.AddRange(cutEditorLines);
        ActionType = HistoryEditorAction.CutAndPaste;
        CopyCutAction = CopyCutAndPasteAction.Cut;
    }

    /// <summary>
    /// Returns true in every case, since the add and remove calls give back no result here.
    /// </summary>
    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        // First re-add the cut items and the cut lines.
        workspace.AddWorkspaceItems(CutEditorItems, AddMultipleWorkspaceItemsArgs.Restore(false));
        workspace.AddConnections(CutEditorLines, AddMultipleConnectionsArgs.Undo);
        // Then undo the pasting.
        await UndoPastedItems(workspace);
        return true;
    }

    public override HistoryActivityData GetActionData()
    {
        HistoryActivityData actionData = new();

        // pasted
        foreach(var (item, position) in PastedEditorItems)
        {
            var data = item.GetDataItem();
            data.XOld = position.X;
            data.YOld = position.Y;
            data.XUpdated = position.X;
            data.YUpdated = position.Y;
            actionData.AddedItems.Add(data);
        }
        // cut
        foreach(var (item, position) in CutEditorItems)
        {
            var data = item.GetDataItem();
            // As with pasted items, old and updated coordinates are the same stored position, so
            // an item cut from (10, 20) reports 10 and 20 on both sides.
            data.XOld = position.X;
            data.YOld = position.Y;
            data.XUpdated = position.X;
            data.YUpdated = position.Y;
            actionData.RemovedItems.Add(data);
        }
        // pasted lines
        foreach(var line in PastedEditorLines)
        {
            var data = line.GetDataItem();
            data.Type = ConnectionChangeType.Added;
            actionData.Connections.Add(data);
        }
        // cut lines
        foreach(var line in CutEditorLines)
        {
            // Cut lines follow the pasted lines in the same Connections list and are told apart
            // only by their Removed type.
            var data = line.GetDataItem();
            data.Type = ConnectionChangeType.Removed;
            actionData.Connections.Add(data);
        }

        return actionData;
    }
}
