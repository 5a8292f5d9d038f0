/*
 * Tests EditorWorkspaceHistory and EditorWorkspaceHistoryService against FakeWorkspace. Each test
 * first performs an edit on the workspace, records it with the matching Track* call, then undoes,
 * redoes or saves it. It checks the cache tables, the call log in FakeWorkspace.Calls, and the
 * undo and redo stacks. The service test swaps the API for FakeApi, a DispatchProxy that answers
 * only the page-history getter and the upsert call.
 */
using System.Reflection;
using SiMon_Common.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;

namespace TorleLor.Tests.Editor.Workspace;

/// <summary>
/// The editing jobs as the editor records them: the workspace acts, a Track* extension writes the
/// history entry, and EditorWorkspaceHistory undoes it through the workspace.
/// </summary>
public class WorkspaceHistoryTests
{
    /// <summary>
    /// Each test gets its own workspace and a history bound to it, so the stacks and the cache
    /// start empty.
    /// </summary>
    private readonly FakeWorkspace _Ws = new();
    private readonly EditorWorkspaceHistory _History;

    public WorkspaceHistoryTests() => _History = new EditorWorkspaceHistory(_Ws);

    /// <summary>
    /// Default AddWorkspaceItemArgs put the item into the cache, which the connection checks in
    /// TryAddConnection require; the start position comes from the macro's own data.
    /// </summary>
    private FakeMacro Place(string name, double x = 0, double y = 0)
    {
        var macro = new FakeMacro(name, x, y);
        _Ws.AddWorkspaceItem(macro, null, new AddWorkspaceItemArgs());
        return macro;
    }

    /// <summary>
    /// Links from's output to to's input; AsT0 throws if TryAddConnection returned an error instead
    /// of a connection.
    /// </summary>
    private async Task<IIOConnection> Connect(FakeMacro from, FakeMacro to)
    {
        var result = await _Ws.TryAddConnection(from.Out, to.In, new AddConnectionArgs());
        return result.AsT0.Value;
    }

    [Fact]
    public async Task AddItem_UndoTakesItAndItsIOsOutOfTheCache_WithoutRecordingAgain()
    {
        var macro = Place("Boiler");
        // Tracking follows the workspace call, as in the editor; the entry then holds the item to
        // remove on undo.
        _History.TrackAddedItem(macro);

        var undone = await _History.UndoAsync();

        Assert.Equal(HistoryEditorAction.AddedFunction, undone.ActionType);
        Assert.Empty(_Ws.EditorCache.MacroData);
        Assert.Empty(_Ws.EditorCache.IOData);
        // The undo calls back into the workspace with tracking switched off, so undoing does not
        // record a new entry.
        Assert.False(_Ws.Args[^1].TrackActivity);
        // The undone entry moves onto the redo stack.
        Assert.Same(undone, Assert.Single(_History.RedoHistory));
    }

    [Fact]
    public async Task MoveItems_ReportsOldAndNewPosition_AndUndoMovesBack()
    {
        var macro = Place("Boiler", 40, 35);
        var vector = new Vector2D(10, -5);
        await _Ws.MoveItems([macro], vector, new MoveEditorItemsArgs());
        // Tracked after the move, the entry derives the old position by subtracting the vector
        // from the current one: (50, 30) − (10, −5) = (40, 35).
        var entry = _History.TrackMovement([macro], vector);

        var data = Assert.Single(entry.GetActionData().UpdatedItems);
        Assert.Equal((40d, 35d, 50d, 30d), (data.XOld, data.YOld, data.XUpdated, data.YUpdated));

        await _History.UndoAsync();

        Assert.Equal((40d, 35d), (_Ws.EditorCache.MacroData[macro.ID].X, _Ws.EditorCache.MacroData[macro.ID].Y));
    }

    [Fact]
    public async Task DeleteItem_UndoRestoresTheItemFirstThenItsConnections()
    {
        var a = Place("A", 5, 6);
        var b = Place("B");
        var connection = await Connect(a, b);
        // Removing the item also drops its connection, so the entry is given that connection
        // explicitly.
        await _Ws.RemoveWorkspaceItem(a, new RemoveWorkspaceItemArgs());
        Assert.Empty(_Ws.EditorCache.ConnectionData);
        _History.TrackRemovedItem(a, [connection]);
        // Cleared so only the calls made by the undo are compared.
        _Ws.Calls.Clear();

        await _History.UndoAsync();

        // The item and its IOs come back before the connection that refers to them.
        Assert.Equal(["AddItem", "AddConnections"], _Ws.Calls);
        Assert.Equal((5d, 6d), (_Ws.EditorCache.MacroData[a.ID].X, _Ws.EditorCache.MacroData[a.ID].Y));
        var restored = Assert.Single(_Ws.EditorCache.ConnectionData.Values);
        Assert.Equal((a.Out.ID, b.In.ID), (restored.OutputID, restored.InputID));
    }

    [Fact]
    public async Task ConnectOutputToInput_UndoRemovesTheConnectionAndItsLineData()
    {
        var a = Place("A");
        var b = Place("B");
        var connection = await Connect(a, b);
        Assert.Equal(b.In.ID, _Ws.EditorCache.ConnectionData[connection.ID].InputID);
        _History.TrackAddedConnection(connection);

        var undone = await _History.UndoAsync();

        // The entry's action data lists one connection change, marked Added.
        Assert.Equal(TorleLor.Shared.Models.ConnectionChangeType.Added, Assert.Single(undone.GetActionData().Connections).Type);
        Assert.Empty(_Ws.EditorCache.ConnectionData);
        Assert.Empty(_Ws.EditorCache.ExtendedConnectionData);
    }

    [Fact]
    public async Task RemovedConnections_UndoRestoresTheOthers_AndFailsWhenOneIsRefused()
    {
        var a = Place("A");
        var b = Place("B");
        var c = Place("C");
        var ab = await Connect(a, b);
        var ac = await Connect(a, c);
        _Ws.RemoveConnections([ab, ac], new RemoveConnectionItemArgs());
        // The entry lists ac before ab.
        _History.TrackRemovedConnections([ac, ab]);
        // C is gone by the time of the undo, so its connection can no longer be made.
        await _Ws.RemoveWorkspaceItem(c, new RemoveWorkspaceItemArgs());

        // Undo tries each connection. ab comes back even though ac, listed first, is refused
        // because C's IOs are gone; the undo then throws, and nothing reaches the redo stack.
        await Assert.ThrowsAsync<InvalidOperationException>(() => _History.UndoAsync());

        var restored = Assert.Single(_Ws.EditorCache.ConnectionData.Values);
        Assert.Equal(b.In.ID, restored.InputID);
        Assert.False(_History.CanRedo());
    }

    [Fact]
    public async Task CopyAndPaste_UndoRemovesPastedLinesThenPastedItems_AndKeepsTheOriginals()
    {
        var a = Place("A");
        var b = Place("B");
        await Connect(a, b);
        FakeMacro a2 = new("A2", 100, 0), b2 = new("B2", 100, 50);
        // a2 and b2 are new macros with their own IDs, separate from a and b.
        var pasted = _Ws.AddWorkspaceItems([new(a2), new(b2)], AddMultipleWorkspaceItemsArgs.CopyAndPaste(true));
        var line = await Connect(a2, b2);
        // Combine attaches the pasted line to a2's entry, so the history knows which line to
        // remove with the pasted items.
        var entry = _History.TrackCopyAndPaste(pasted.Combine(new() { [a2] = [line] }));
        _Ws.Calls.Clear();

        await _History.UndoAsync();

        Assert.Equal(HistoryEditorAction.CopyAndPaste, entry.ActionType);
        // Lines are removed first, then the items they hang on; the originals and their line
        // remain.
        Assert.Equal(["RemoveConnections", "RemoveItems"], _Ws.Calls);
        Assert.Equal([a.ID, b.ID], _Ws.EditorCache.MacroData.Keys);
        Assert.Equal(a.Out.ID, Assert.Single(_Ws.EditorCache.ConnectionData.Values).OutputID);
    }

    [Fact]
    public async Task CutAndPaste_UndoBringsBackTheCutItemsAndLines_AndRemovesThePastedOnes()
    {
        var a = Place("A", 1, 2);
        var b = Place("B");
        var cutLine = await Connect(a, b);
        var cut = await _Ws.RemoveWorkspaceItems([a, b], RemoveMultipleWorkspaceItemsArgs.Cut);
        // RemoveWorkspaceItems records no connections, so the cut line is added to the first
        // result by hand for the entry to restore.
        cut.Results[0].RemovedConnections.Add(cutLine);
        FakeMacro a2 = new("A2", 100, 0), b2 = new("B2", 100, 50);
        var pasted = _Ws.AddWorkspaceItems([new(a2), new(b2)], AddMultipleWorkspaceItemsArgs.CutAndPaste(true));
        _History.TrackCutAndPaste(pasted, cut);

        await _History.UndoAsync();

        // After undo only a and b remain, a at its cut position, with the cut line back under its
        // own ID.
        Assert.Equal([a.ID, b.ID], _Ws.EditorCache.MacroData.Keys);
        Assert.Equal((1d, 2d), (_Ws.EditorCache.MacroData[a.ID].X, _Ws.EditorCache.MacroData[a.ID].Y));
        Assert.Equal(cutLine.ID, Assert.Single(_Ws.EditorCache.ConnectionData.Keys));
    }

    [Fact]
    public async Task EmptyHistory_RefusesUndoRedoAndUndoUntil()
    {
        // An entry never tracked here; with both stacks empty, every call throws.
        var entry = new MovedEditorItems([]);
        await Assert.ThrowsAsync<InvalidOperationException>(() => _History.UndoAsync());
        await Assert.ThrowsAsync<InvalidOperationException>(() => _History.RedoAsync());
        await Assert.ThrowsAsync<InvalidOperationException>(() => _History.UndoUntilAsync(entry, true));
    }

    [Fact]
    public async Task Redo_PutsTheEntryBack_AndANewActionClearsRedo()
    {
        // HistoryUpdated fires on each change: track, undo, redo, undo, track makes 5.
        var events = 0;
        _History.HistoryUpdated += (_, _) => events++;
        var first = _History.TrackMovement([], new Vector2D(1, 1));
        await _History.UndoAsync();

        Assert.Same(first, await _History.RedoAsync());
        Assert.Same(first, _History.UndoHistory.Peek());
        Assert.False(_History.CanRedo());

        await _History.UndoAsync();
        // Tracking after an undo clears the redo stack.
        _History.TrackMovement([], new Vector2D(2, 2));

        Assert.False(_History.CanRedo());
        Assert.Equal(5, events);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task UndoUntil_UndoesNewestFirstAndStopsAtTheTarget(bool includeItem)
    {
        var first = _History.TrackMovement([], new Vector2D(1, 0));
        var second = _History.TrackMovement([], new Vector2D(2, 0));
        var third = _History.TrackMovement([], new Vector2D(3, 0));

        // Undoes from the newest entry down to first; includeItem decides whether first itself is
        // undone too.
        var undone = await _History.UndoUntilAsync(first, includeItem);

        Assert.Equal(includeItem ? [third, second, first] : [third, second], undone);
        Assert.Equal(includeItem ? 0 : 1, _History.UndoHistory.Count);
    }

    [Fact]
    public async Task UndoUntil_EntryOfAnotherHistory_IsRefusedBeforeAnythingIsUndone()
    {
        _History.TrackMovement([], new Vector2D(1, 0));

        // The foreign entry is rejected before any undo runs, so the stack keeps its one entry.
        await Assert.ThrowsAsync<InvalidOperationException>(() => _History.UndoUntilAsync(new MovedEditorItems([]), false));
        Assert.Single(_History.UndoHistory);
    }

    [Fact]
    public void TrackMultipleItems_RecordsOnlyTheOriginsThatHaveAnEntry()
    {
        AddedItemsAggregate added = new([]);
        RemovedItemsAggregate removed = new([]);

        // CopyAndPaste and Erase origins push nothing, even with empty aggregates, while Restore
        // and Clear each push one entry. The stack enumerates newest first, so Clear comes first.
        _History.TrackAddedItems(added, AddMultipleItemsOriginAction.CopyAndPaste);
        _History.TrackRemovedItems(removed, RemoveMultipleItemsOriginAction.Erase);
        Assert.Empty(_History.UndoHistory);

        _History.TrackAddedItems(added, AddMultipleItemsOriginAction.Restore);
        _History.TrackRemovedItems(removed, RemoveMultipleItemsOriginAction.Clear);
        Assert.Equal([HistoryEditorAction.RemovedMultipleItemsByClearingAll, HistoryEditorAction.AddedMultipleItems],
            _History.UndoHistory.Select(x => x.ActionType));
    }

    [Fact]
    public void MovedSegment_IsRecordedAsAMove()
    {
        var data = UpdateConnectionSegmentData.MovedSegment(1, 0, 0, 5, 5);
        Assert.Equal(UpdateConnectionType.MovedSegment, data.UpdateType);
    }

    [Fact]
    public async Task HistoryService_RegistersOncePerWorkspace_AndSavesTheUndoStackOfThePage()
    {
        var api = FakeApi.Create(out var client);
        var service = new EditorWorkspaceHistoryService(api);
        var history = service.Register(_Ws);
        // Registering the same workspace again returns the same history, and the service assigns
        // it to the workspace's History.
        Assert.Same(history, service.Register(_Ws));
        Assert.Same(history, _Ws.History);
        var page = EditorPage.Create("Page 1");

        var macro = Place("Boiler", 50, 30);
        // Place put the macro at (50, 30) without moving it, so the entry reports XOld 40 from 50
        // − 10.
        history.TrackMovement(macro, new Vector2D(10, -5));

        Assert.True(await service.SaveHistory(page, _Ws));
        // One upload carries the page ID and one element whose activity data is JSON text.
        var dto = Assert.Single(client.Sent);
        Assert.Equal(page.PageId, dto.EditorPageId);
        var element = Assert.Single(dto.HistoryElements);
        Assert.Equal(HistoryEditorAction.MovedItemsByDragging, element.Action);
        Assert.Contains("\"XOld\":40", element.ActivityData);

        // A workspace never registered with the service still yields true.
        Assert.True(await service.SaveHistory(page, new FakeWorkspace()));
        // With Fail set, the upsert throws HttpRequestException, and SaveHistory reports false
        // instead of letting it escape.
        client.Fail = true;
        Assert.False(await service.SaveHistory(page, _Ws));
    }

    /// <summary>An API whose page-history client records each upload, or throws while Fail is set.</summary>
    public class FakeApi : DispatchProxy
    {
        /// <summary>
        /// Read by Invoke on the history proxy's instance, which is why Create hands that instance
        /// back.
        /// </summary>
        public bool Fail;
        public List<AddHistoryElementsForEditorPageDto> Sent { get; } = [];
        private object? _History;

        public static ISimulationApiService Create(out FakeApi historyClient)
        {
            // Two proxies: the API proxy answers the EditorPageHistory getter with the history
            // proxy, and the history proxy records uploads. DispatchProxy.Create returns the
            // interface type, hence the casts through object to reach the FakeApi fields.
            var api = Create<ISimulationApiService, FakeApi>();
            var history = Create<IEditorPageHistoryApiService, FakeApi>();
            historyClient = (FakeApi)(object)history;
            ((FakeApi)(object)api)._History = history;
            return api;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            // Both proxies share this method. The getter returns _History, which is set only on
            // the API proxy; UpsertPageHistory records the DTO or throws while Fail is set; any
            // other call throws NotImplementedException.
            if (method!.Name == "get_EditorPageHistory") return _History;
            if (method.Name != nameof(IEditorPageHistoryApiService.UpsertPageHistory)) throw new NotImplementedException(method.Name);
            if (Fail) throw new HttpRequestException("offline");
            Sent.Add((AddHistoryElementsForEditorPageDto)args![0]!);
            return Task.FromResult<RequestApiResult>(null!);
        }
    }
}
