/*
 * Removal entry for items that had connections: undo restores the item first, then re-adds the
 * saved connections.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;

namespace TorleLor.Editor.Models.History;

public abstract class RemovedModelElement : RemovedItem
{
    public List<IIOConnection> RemovedConnections { get; } = new();

    protected RemovedModelElement(
        IEditorWorkspaceItem item,
        List<IIOConnection>? removedConnections = null)
        : base(item)
    {
        if(removedConnections is not null)
            RemovedConnections.AddRange(removedConnections);
    }

    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        // The item is restored before its connections are re-added; RemovedItem's undo returns
        // true in every case, so its result is ignored.
        await base.UndoAsync(workspace);

        var connections = RemovedConnections;
        workspace.AddConnections(connections, AddMultipleConnectionsArgs.Undo);

        return true;
    }
}
