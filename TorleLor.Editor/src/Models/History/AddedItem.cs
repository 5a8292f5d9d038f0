/*
 * Base undo-history entry for adding a single workspace item. The constructor picks the action
 * type from the item's runtime interface. Undo removes the item from the workspace with tracking
 * turned off. Logging writes the item's data together with its current position.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

using System;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

using static SiMon_Classes.clsDataKonfig;

using DataItem = TorleLor.Shared.Models.HistoryItemData;
using DataItemConnection = TorleLor.Shared.Models.HistoryItemConnectionData;
using TorleLor.Editor.Extensions;

namespace TorleLor.Editor.Models.History
{
    public abstract class AddedItem
        : EditorActionHistoryItem
    {
        protected AddedItem(IEditorWorkspaceItem item, bool hasDetails = true)
        {
            Item = item;
            HasDetails = hasDetails;

            // Only IDataKonfigEditorItem, IMacroEditorItem and IAnnotationEditorItem map to an
            // action; any other item throws InvalidOperationException during construction.
            ActionType = item switch
            {
                IDataKonfigEditorItem => HistoryEditorAction.AddedVariable,
                IMacroEditorItem => HistoryEditorAction.AddedFunction,
                IAnnotationEditorItem => HistoryEditorAction.AddedAnnotation,
                _ => throw new InvalidOperationException()
            };
        }

        public IEditorWorkspaceItem Item { get; }

        /// <summary>
        /// Built anew on each read from the item's current state.
        /// </summary>
        public EditorDetailItem DetailItem => EditorActionHistoryItem.BuildDetailItem(Item);

        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            var args = new RemoveWorkspaceItemArgs() { TrackActivity = false };
            await workspace.RemoveWorkspaceItem(Item, args);
            return true;
        }

        #region Logging

        public override HistoryActivityData GetActionData()
        {
            var result = new HistoryActivityData();

            // The position read at logging time goes into the Old fields; the Updated fields are
            // not set here.
            var pos = Item.Position;

            var dataItem = Item.GetDataItem();
            dataItem.XOld = pos.X;
            dataItem.YOld = pos.Y;
            result.AddedItems.Add(dataItem);

            return result;
        }

        #endregion
    }
}
