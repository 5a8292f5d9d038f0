/*
 * Multiple-add entry whose Origin is Restore. Like the initialisation variant, its undo removes
 * the added connections and items and always reports success.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorleLor.Editor.Models.History
{
    public class AddedMultipleItemsDuringRestore
        : AddedMultipleItems
    {
        public AddedMultipleItemsDuringRestore(IEnumerable<EditorItemAndPosition> addedItems, IEnumerable<TorleLor.Editor.Interfaces.IIOConnection> addedConnections)
            : base(addedItems, addedConnections)
        {
            // Origin, not ActionType, separates this entry from
            // AddedMultipleItemsDuringInitialisation.
            ActionType = HistoryEditorAction.AddedMultipleItems;
            Origin = AddMultipleItemsOriginAction.Restore;
        }

        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            await UndoAddedItems(workspace);
            return true;
        }
    }
}
