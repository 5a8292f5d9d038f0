/*
 * Records a drag move of one or more items as the items plus the vector they moved by. Undo moves
 * the same items back by the negated vector, and GetActionData derives each earlier position from
 * the current one, so both assume the items still sit where the drag left them.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public class MovedEditorItems : EditorActionHistoryItem
{
    /// <summary>
    /// Gets a collection to store the moved <see cref="IEditorWorkspaceItem"/>.
    /// </summary>
    public List<IEditorWorkspaceItem> Items { get; } = new();

    private MovedEditorItems()
    {
        // Both public constructors chain here, so every instance is a dragging move with details
        // available.
        ActionType = HistoryEditorAction.MovedItemsByDragging;
        HasDetails = true;
    }

    public MovedEditorItems(IEditorWorkspaceItem item) : this()
    {
        Items.Add(item);
    }

    public MovedEditorItems(IEnumerable<IEditorWorkspaceItem> items) : this()
    {
        Items.AddRange(items);
    }

    /// <summary>
    /// Rebuilt on every read from the current items.
    /// </summary>
    public List<EditorDetailItem> DetailItems => BuildDetailItems(Items);

    public Vector2D MovementVector { get; init; }

    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        MoveEditorItemsArgs moveArgs = new()
        {
            TrackActivity = false,
            ExpandContent = true,
            UpdateLines = true,
            ResetActionStatus = true,
        };

        await workspace.MoveItems(Items, -MovementVector, moveArgs);

        return true;
    }

    public override HistoryActivityData GetActionData()
    {
        HistoryActivityData actionData = new();

        foreach(var item in Items)
        {
            var position = (Point2D)item.Position;
            var data = item.GetDataItem();
            // Old position is current minus the vector: an item now at (120, 80) moved by (20,
            // -10) reports (100, 90) as old.
            data.XOld = position.X - MovementVector.X;
            data.YOld = position.Y - MovementVector.Y;
            data.XUpdated = position.X;
            data.YUpdated = position.Y;
            actionData.UpdatedItems.Add(data);
        }

        return actionData;
    }
}
