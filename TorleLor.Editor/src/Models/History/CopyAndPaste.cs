/*
 * Records a copy-and-paste as a history entry. UndoAsync hands off to the base routine that
 * deletes the pasted connections and then the pasted items, and GetActionData turns the same
 * pasted lists into a change report.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public class CopyAndPaste : CopyCutAndPaste
{
    public CopyAndPaste(
        IEnumerable<EditorItemAndPosition> pastedEditorItems,
        IEnumerable<IIOConnection> pastedEditorLines)
        : base(pastedEditorItems, pastedEditorLines)
    {
        ActionType = HistoryEditorAction.CopyAndPaste;
        CopyCutAction = CopyCutAndPasteAction.Copy;
    }

    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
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
            // Old and updated coordinates both take the paste position, as a pasted item had no
            // earlier place; pasting at (40, 60) writes 40 and 60 to all four fields.
            data.XOld = position.X;
            data.YOld = position.Y;
            data.XUpdated = position.X;
            data.YUpdated = position.Y;
            actionData.AddedItems.Add(data);
        }
        foreach(var line in PastedEditorLines)
        {
            var data = line.GetDataItem();
            data.Type = ConnectionChangeType.Added;
            actionData.Connections.Add(data);
        }

        return actionData;
    }
}
