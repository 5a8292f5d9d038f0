/*
 * Undo-history entry for one added connection. Undo removes that connection from the workspace,
 * and logging reports it as an added connection.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

using System;
using System.Threading.Tasks;

using DataItemConnection = TorleLor.Shared.Models.HistoryItemConnectionData;

namespace TorleLor.Editor.Models.History
{
    public class AddedConnection
        : EditorActionHistoryItem
    {
        public AddedConnection(IIOConnection item)
        {
            Item = item;
            ActionType = HistoryEditorAction.AddedConnection;
            HasDetails = false;
        }

        public IIOConnection Item { get; }

        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            // TrackActivity is false so that the removal done by undo is not tracked as a new
            // activity.
            var args = new RemoveConnectionItemArgs() { TrackActivity = false };
            workspace.RemoveConnection(Item, args);
            // RemoveConnection is not awaited, so awaiting a completed task only satisfies the
            // async signature, and undo always reports success.
            await Task.CompletedTask;
            return true;
        }

        #region Logging

        public override HistoryActivityData GetActionData()
        {
            var result = new HistoryActivityData();

            var dataItem = Item.GetDataItem();
            dataItem.Type = Shared.Models.ConnectionChangeType.Added;
            result.Connections.Add(dataItem);

            return result;
        }

        #endregion
    }
}
