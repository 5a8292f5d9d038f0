/*
 * Base undo-history entry for adding many items and connections at once. Subclasses set ActionType
 * and Origin and call UndoAddedItems from UndoAsync. Logging reports each item with its position
 * and each connection as added.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Editor.Models.History
{
    public abstract class AddedMultipleItems
        : EditorActionHistoryItem
    {
        protected AddedMultipleItems(IEnumerable<EditorItemAndPosition> addedEditorItems, IEnumerable<IIOConnection> addedEditorConnections)
        {
            // Both inputs are copied into the lists at construction; later changes to the caller's
            // sequences are not seen.
            AddedEditorItems.AddRange(addedEditorItems);
            AddedEditorConnections.AddRange(addedEditorConnections);

            // Multiple-add entries always offer details, unlike annotation adds.
            HasDetails = true;
        }

        public AddMultipleItemsOriginAction Origin { get; protected set; }

        /// <summary>
        /// Recomputed on each read from the current items.
        /// </summary>
        public List<EditorDetailItem> AddedDetailItems
            => EditorActionHistoryItem.BuildDetailItems(AddedEditorItems.Select(x => x.Item));

        public List<EditorItemAndPosition> AddedEditorItems { get; } = new List<EditorItemAndPosition>();

        public List<IIOConnection> AddedEditorConnections { get; } = new List<IIOConnection>();

        protected async Task UndoAddedItems(IEditorWorkspace workspace)
        {
            // Connections are removed before the items, both with the Undo argument presets. The
            // item sequence is lazy and is enumerated inside RemoveWorkspaceItems.
            var items = AddedEditorItems.Select(x => x.Item);

            workspace.RemoveConnections(AddedEditorConnections, RemoveMultipleConnectionsItemArgs.Undo);
            await workspace.RemoveWorkspaceItems(items, RemoveMultipleWorkspaceItemsArgs.Undo);
        }

        #region Logging

        public override HistoryActivityData GetActionData()
        {
            var result = new HistoryActivityData();

            foreach (var (item, pos) in AddedEditorItems)
            {
                var dataItem = item.GetDataItem();
                // Old and Updated get the same stored position, so the logged entry shows no
                // movement for an added item.
                dataItem.XOld = pos.X;
                dataItem.YOld = pos.Y;

                dataItem.XUpdated = pos.X;
                dataItem.YUpdated = pos.Y;

                result.AddedItems.Add(dataItem);
            }

            foreach (var item in AddedEditorConnections)
            {
                var dataConnection = item.GetDataItem();
                dataConnection.Type = ConnectionChangeType.Added;
                result.Connections.Add(dataConnection);
            }

            return result;
        }

        #endregion
    }
}
