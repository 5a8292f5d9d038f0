/*
 * Multiple-add entry whose Origin is Initialisation. Undoing it removes the added connections and
 * items through UndoAddedItems and always reports success.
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
    public class AddedMultipleItemsDuringInitialisation
        : AddedMultipleItems
    {
        public AddedMultipleItemsDuringInitialisation(IEnumerable<EditorItemAndPosition> addedItems, IEnumerable<TorleLor.Editor.Interfaces.IIOConnection> addedConnections)
            : base(addedItems, addedConnections)
        {
            // Shares the AddedMultipleItems action type with the restore variant; only Origin
            // tells them apart.
            ActionType = HistoryEditorAction.AddedMultipleItems;
            Origin = AddMultipleItemsOriginAction.Initialisation;
        }

        public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
        {
            await UndoAddedItems(workspace);
            return true;
        }
    }
}
