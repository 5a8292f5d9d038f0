/*
 * Records removed connections and restores them on undo by asking the workspace to add each one
 * again between its original input and output. Each restore runs separately, so one failing does
 * not stop the rest, and the overall result says whether all came back. GetActionData reports
 * every connection with the Removed change type.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public class RemovedConnections : EditorActionHistoryItem
{
    public List<IIOConnection> Connections { get; } = new();

    private RemovedConnections()
    {
        ActionType = HistoryEditorAction.RemovedConnection;
    }

    public RemovedConnections(IIOConnection connection) : this()
    {
        Connections.Add(connection);
    }

    public RemovedConnections(IEnumerable<IIOConnection> connections) : this()
    {
        Connections.AddRange(connections);
    }
    private static async Task<bool> UndoSingleAsync(
        IEditorWorkspace workspace,
        IIOConnection connection,
        ExtendedEditorPathProperties? pathProperties = null,
        AddConnectionArgs? args = null)
    {
        args ??= new AddConnectionArgs
        {
            TrackActivity = false,
        };

        var input = connection.Input;
        var output = connection.Output;

        // When the connection carries extended path data, it is passed to the overload that takes
        // it; otherwise only input and output are given.
        var undoResult = pathProperties is not null
            ? await workspace.TryAddConnection(input, output, pathProperties, args!)
            : await workspace.TryAddConnection(input, output, args!);

        // The first case of the returned union (IsT0) counts as success; any other case reports
        // failure.
        return undoResult.IsT0;
    }
    public override async Task<bool> UndoAsync(IEditorWorkspace workspace)
    {
        AddConnectionArgs args = new()
        {
            TrackActivity = false
        };

        // Starts true, so an empty list counts as fully restored.
        bool restoredAll = true;

        foreach(var connection in Connections)
        {
            var properties = connection.ExtendedConnectionData;
            var restored = await UndoSingleAsync(workspace, connection, properties, args);
            if(!restored)
                restoredAll = false;
        }

        return restoredAll;
    }

    public override HistoryActivityData GetActionData()
    {
        HistoryActivityData actionData = new();

        foreach(var connection in Connections)
        {
            var data = connection.GetDataItem();
            data.Type = ConnectionChangeType.Removed;
            actionData.Connections.Add(data);
        }

        return actionData;
    }
}
