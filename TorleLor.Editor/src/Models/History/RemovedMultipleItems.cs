/*
 * History entries for removing several workspace items at once, by selection, by erasing or by
 * clearing all. The abstract base keeps its own copies of the removed items with their positions
 * and of the removed connections. Each subclass only sets its action type and undoes through the
 * shared UndoRemoval. GetActionData turns the same two lists into history data.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;
using System.Collections.Generic;


namespace TorleLor.Editor.Models.History
{
    public abstract class RemovedMultipleItems : EditorActionHistoryItem
    {
        /// <summary>
        /// Both lists are filled once by the constructor and are then only read, by undo and by
        /// GetActionData.
        /// </summary>
        public List<EditorItemAndPosition> RemovedEditorItems { get; } = new();
        public List<IIOConnection> RemovedEditorConnections { get; } = new();

        protected RemovedMultipleItems(IEnumerable<EditorItemAndPosition> removedEditorItems, IEnumerable<IIOConnection> removedEditorLines)
        {
            RemovedEditorItems.AddRange(removedEditorItems);
            RemovedEditorConnections.AddRange(removedEditorLines);

            // Every removal entry offers details, which RemovedDetailItems builds from the removed
            // items.
            HasDetails = true;
        }

        /// <summary>
        /// Rebuilt on every read from the items alone; positions and connections are not part of
        /// the details.
        /// </summary>
        public List<EditorDetailItem> RemovedDetailItems => BuildDetailItems(RemovedEditorItems.Select(x => x.Item));

        protected async Task UndoRemoval(IEditorWorkspace workspace)
        {
            // Items go back first with their stored positions, then the connections. Each step
            // uses its own argument preset.
            workspace.AddWorkspaceItems(RemovedEditorItems, AddMultipleWorkspaceItemsArgs.Restore(false));
            workspace.AddConnections(RemovedEditorConnections, AddMultipleConnectionsArgs.Undo);

            // Nothing here is asynchronous; awaiting a completed task keeps the async signature
            // while the method finishes synchronously.
            await Task.CompletedTask;
        }

        public override HistoryActivityData GetActionData()
        {
            HistoryActivityData data = new HistoryActivityData();
            // Deconstructs each entry into the item and the position it had when it was removed.
            foreach((IEditorWorkspaceItem item, Point2D pos) in RemovedEditorItems)
            {
                IEditorWorkspaceItem? editorItem = item;
                Point2D p = pos;

                HistoryItemData itemData = editorItem.GetDataItem();
                // Old and updated coordinates are both the removal position because a removal does
                // not move anything. For example, an item removed at (40, 25) records 40, 25 in
                // all four fields.
                itemData.XOld = p.X;
                itemData.YOld = p.Y;
                itemData.XUpdated = p.X;
                itemData.YUpdated = p.Y;

                data.RemovedItems.Add(itemData);
            }
            foreach(IIOConnection connection in RemovedEditorConnections)
            {
                HistoryItemConnectionData connectionData = connection.GetDataItem();
                // Removed connections are tagged MultiStep, whereas UpdateConnection tags its
                // dragged connection SingleStep.
                connectionData.Type = ConnectionChangeType.MultiStep;

                data.Connections.Add(connectionData);
            }

            return data;
        }
    }


    public class RemovedMultipleItemsInSelection : RemovedMultipleItems
    {

        /// <summary>
        /// The base constructor copies the lists first; then the action type is set for this
        /// removal kind.
        /// </summary>
        public RemovedMultipleItemsInSelection(IEnumerable<EditorItemAndPosition> removedEditorItems, IEnumerable<IIOConnection> removedEditorLines)
            : base(removedEditorItems, removedEditorLines) => ActionType = HistoryEditorAction.RemovedMultipleItemsInSelection;

        // override with default implementation
        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            // Undo always reports success; an exception from the workspace calls propagates to the
            // caller.
            await UndoRemoval(workspace);

            return true;
        }
    }


    public class RemovedMultipleItemsByErasing : RemovedMultipleItems
    {
        // The index in the RemovedEditorItem properties is not actually needed
        // When undoing an erasing action the order for restoring the removed items
        // or the connections doesn't matter.
        // The connections will only establish when the connection is restored and 
        // the input/output from the source and destination items does both exist relative to the connection


        public RemovedMultipleItemsByErasing(IEnumerable<EditorItemAndPosition> removedEditorItems, IEnumerable<IIOConnection> removedEditorLines)
            : base(removedEditorItems, removedEditorLines) => ActionType = HistoryEditorAction.RemovedMultipleItemsByErasing;


        // override with the default implementation
        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            // Restores the erased items and connections through the same shared path as the other
            // removal kinds.
            await UndoRemoval(workspace);

            return true;
        }
    }


    public class RemovedMultipleItemsByClearingAll : RemovedMultipleItems
    {
        public RemovedMultipleItemsByClearingAll(IEnumerable<EditorItemAndPosition> removedEditorItems, IEnumerable<IIOConnection> removedEditorLines)
            : base(removedEditorItems, removedEditorLines) => ActionType = HistoryEditorAction.RemovedMultipleItemsByClearingAll;

        // override with the default implementation
        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            // Clearing everything is undone exactly like the other removals, by re-adding all
            // stored items and then their connections.
            await UndoRemoval(workspace);

            return true;
        }
    }
}
