/*
 * Supplies the test doubles for the editor workspace: FakeIO and FakeMacro for slots and function
 * items, FakeConnection for a link, TestCacheManager for the cache manager, and FakeWorkspace for
 * the workspace the history drives. FakeWorkspace applies its live calls to its own
 * EditorItemCache through its TestCacheManager. It appends each call's name and arguments to Calls
 * and Args, so tests can check both the resulting cache and the order of calls. Members the tests
 * never reach throw NotImplementedException, and events have empty accessors that ignore handlers.
 */
using Microsoft.Extensions.Configuration;
using OneOf.Types;
using SiMon_Classes;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Events;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using TorleLor.Editor.Services;

namespace TorleLor.Tests.Editor.Workspace;

/// <summary>An input or output slot; only the members the cache and the history read are live.</summary>
internal sealed class FakeIO(IIOElementContainer parent, IOElementType type, string name) : IIOElement
{
    /// <summary>
    /// A fresh ID for each instance; the cache keys IO entries by it.
    /// </summary>
    public Guid ID { get; set; } = Guid.NewGuid();
    /// <summary>
    /// Settable so a test can detach the slot from its item; GetParent returns whatever is set
    /// here.
    /// </summary>
    public IIOElementContainer? Parent { get; set; } = parent;
    public string IOName { get; set; } = name;
    public IOElementType IOElementType { get; set; } = type;
    public IIOElementContainer? GetParent() => Parent;
    public IOElementType GetIOElementType() => IOElementType;
    public string GetDisplayName() => IOName;
    public string PName { get; set; } = "";
    public int Position { get; set; }
    public bool IsRequired { get; set; }
    public bool IsTrigger { get; set; }
    public bool IsPlaceholder { get; set; }
    public bool IsHidden { get; set; }
    public bool CurrentlySelected { get; set; }
    public bool CurrentlyHighlighted { get; set; }
    public MetaValueInputType MetaValueInputType { get; set; }
    public string FixedValue { get; set; } = "";
    public clsDataKonfig.DataKonfigTyp IODKType { get; set; }
    /// <summary>
    /// Empty add and remove bodies make subscribing a no-op.
    /// </summary>
    public event PointerButtonEventHandler IOElementMouseDown { add { } remove { } }
    public event EventHandler? IOElementMouseEnter { add { } remove { } }
    public event EventHandler? IOElementMouseLeave { add { } remove { } }
}

/// <summary>A function item with one input and one output; its position is that of its cached data.</summary>
internal sealed class FakeMacro : IMacroEditorItem, IIOElementContainer
{
    /// <summary>
    /// Property initializers run before this body, so ID is already set when Data is built. Both
    /// slots are created before Data, so the MacroItemData can take them as IOItemData.
    /// </summary>
    public FakeMacro(string name, double x = 0, double y = 0)
    {
        DisplayName = name;
        In = new FakeIO(this, IOElementType.Input, "in");
        Out = new FakeIO(this, IOElementType.Output, "out");
        Data = new MacroItemData(ID, Guid.Empty, "Template", name, name, [new IOItemData(In)], [new IOItemData(Out)], (x, y));
    }

    public FakeIO In { get; }
    public FakeIO Out { get; }
    public Guid ID { get; set; } = Guid.NewGuid();
    public MacroItemData Data { get; set; }
    /// <summary>
    /// Position is read from Data and not stored separately. MoveItems computes its targets from
    /// it, and the moved positions are read back from the cache.
    /// </summary>
    public (double X, double Y) Position => (Data.X, Data.Y);
    public string DisplayName { get; set; }
    public int ExecutionPriority { get; set; }
    public Guid ModelId { get; set; }
    public string ItemDescription => DisplayName;
    public List<IIOElement> GetInputs() => [In];
    public List<IIOElement> GetOutputs() => [Out];
    public bool DoesFilterStringMatch(string filter) => DisplayName.Contains(filter);

    /// <summary>
    /// Calling any of these throws NotImplementedException, so a test that reaches one fails.
    /// </summary>
    public string GeneratedSName => throw new NotImplementedException();
    public clsMacroVorlage? UsedMacroTemplate => throw new NotImplementedException();
    public clsMacro? MacroInstance => throw new NotImplementedException();
    public bool HasIssues => false;
    public string IssueText => "";
    public double ItemHeight => throw new NotImplementedException();
    public double ItemWidth => throw new NotImplementedException();
    public void SetMacroItemReference(clsCacheBase cache) => throw new NotImplementedException();
    public void SetDKReferencesForOutputs(clsCacheBase cache) => throw new NotImplementedException();
    public void UpdateVisuals() => throw new NotImplementedException();
    public IEditorWorkspaceItem? CreateClone() => throw new NotImplementedException();
    public event IOElementSelectedEventHandler? IOElementSelected { add { } remove { } }
    public event IOElementMouseEnterEventHandler? IOElementMouseEnter { add { } remove { } }
    public event IOElementMouseLeaveEventHandler? IOElementMouseLeave { add { } remove { } }
}

/// <summary>
/// A link with a fresh ID and default line properties; Input holds the input-side slot and Output
/// the output-side one.
/// </summary>
internal sealed class FakeConnection(IIOElement input, IIOElement output) : IIOConnection
{
    public Guid ID { get; set; } = Guid.NewGuid();
    public IIOElement Input { get; } = input;
    public IIOElement Output { get; } = output;
    public ExtendedEditorPathProperties ExtendedConnectionData { get; } = new();
}

/// <summary>
/// Derived like the WPF cache manager, adding the item and connection entries the WPF part writes
/// and exposing the inherited members the tests call.
/// </summary>
internal sealed class TestCacheManager(EditorItemCache cache) : EditorItemCacheManager(cache)
{
    /// <summary>
    /// The item entry is written before its IOs. AddIOs records each IO with the macro as its
    /// parent, the inputs first.
    /// </summary>
    public void AddMacro(FakeMacro item)
    {
        MacroData.Add(item.ID, item.Data);
        AddIOs(item.GetInputs().Concat(item.GetOutputs()));
    }

    /// <summary>
    /// The connections and IOs are removed while the item entry still exists, then the item entry
    /// itself.
    /// </summary>
    public void RemoveMacro(FakeMacro item)
    {
        RemoveAllConnections(item);
        MacroData.Remove(item.ID);
    }

    public void AddConnection(IIOConnection connection)
    {
        // ConnectionItemData takes the connection ID, then the input IO's ID, then the output
        // IO's. Default line data goes under the same key so the two tables stay in step.
        ConnectionData.Add(connection.ID, new ConnectionItemData(connection.ID, connection.Input.ID, connection.Output.ID));
        // Dictionary.Add throws on an existing key, so adding the same connection twice fails.
        ExtendedConnectionData.Add(connection.ID, CreateDefaultConnectionItemData(connection.ID));
    }

    public void RemoveConnection(IIOConnection connection)
    {
        // Dictionary.Remove returns false for a missing key, so removing an absent connection does
        // nothing; IO entries are left in place.
        ConnectionData.Remove(connection.ID);
        ExtendedConnectionData.Remove(connection.ID);
    }

    /// <summary>
    /// Public wrappers over the protected base members, so the tests can call them directly.
    /// </summary>
    public IOItemData? Add(IIOElement io) => AddIO(io);
    public bool TryGetIO(Guid id, out IOItemData io) => TryGetIOForIOID(id, out io);
    public bool TryGetParent(Guid ioId, out DataItemBase? parent) => TryGetParentForIOID(ioId, out parent);
    public bool TryGetItem(Guid id, out DataItemBase? item) => TryGetDataItem(id, out item);
    public List<IOItemData> Resolve(List<Guid> ids) => ResolveIOIDs(ids);
}

/// <summary>
/// Stands where the WPF workspace stands: it applies the calls of the history entries to the cache
/// through <see cref="TestCacheManager"/> and records them in order.
/// </summary>
internal sealed class FakeWorkspace : IEditorWorkspace
{
    /// <summary>
    /// The EditorCache initializer has run before this body, so the manager is bound to the same
    /// cache instance the property exposes.
    /// </summary>
    public FakeWorkspace() => Manager = new TestCacheManager(EditorCache);

    public TestCacheManager Manager { get; }
    public EditorItemCache EditorCache { get; } = new();
    /// <summary>
    /// Stays null until something assigns it; EditorWorkspaceHistoryService.Register sets it in the
    /// tests.
    /// </summary>
    public IEditorWorkspaceHistory History { get; set; } = null!;
    /// <summary>
    /// Calls and Args are parallel lists filled by Log: index i holds the name and the arguments of
    /// the i-th call, so Args[^1] is the latest call's arguments.
    /// </summary>
    public List<string> Calls { get; } = [];
    public List<WorkspaceActionArgs> Args { get; } = [];

    private void Log(string call, WorkspaceActionArgs args) { Calls.Add(call); Args.Add(args); }

    /// <summary>
    /// The item enters the cache only when args.AddToCache is set. A preset position is applied
    /// after the add, so UpdatePosition finds the entry; with AddToCache off, a preset position
    /// targets an item the cache does not hold.
    /// </summary>
    public void AddWorkspaceItem(IEditorWorkspaceItem item, (double x, double y)? presetPosition, AddWorkspaceItemArgs args)
    {
        Log("AddItem", args);
        // The cast throws InvalidCastException for anything but a FakeMacro.
        var macro = (FakeMacro)item;
        if (args.AddToCache) Manager.AddMacro(macro);
        if (presetPosition is { } p) Manager.UpdatePosition(macro, new Point2D(p.x, p.y));
    }

    public AddedItemsAggregate AddWorkspaceItems(IEnumerable<EditorItemAndPosition> itemsAndPositions, AddMultipleWorkspaceItemsArgs args)
    {
        Log("AddItems", args);
        // The sequence is enumerated once, and the same list feeds both the per-item adds and the
        // aggregate. Each item is logged again as AddItem with the same args object, so pasting
        // two items records AddItems, AddItem, AddItem.
        var list = itemsAndPositions.ToList();
        foreach (var (item, pos) in list)
            AddWorkspaceItem(item, (pos.X, pos.Y), args);
        return AddedItemsAggregate.FromItems(list);
    }

    /// <summary>
    /// Forwards to the full overload with default line properties.
    /// </summary>
    public Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, AddConnectionArgs args)
        => TryAddConnection(iio1, iio2, new ExtendedEditorPathProperties(), args);

    /// <summary>Refuses two slots of one kind and slots whose item is not in the cache.</summary>
    public Task<AddConnectionResult> TryAddConnection(IIOElement iio1, IIOElement iio2, ExtendedEditorPathProperties pathProperties, AddConnectionArgs args)
    {
        // Checks run in order: matching kinds are refused first, then each slot must have both an
        // IO entry and a parent item in the cache. The first failure returns an error result, and
        // nothing is written.
        Log("TryAddConnection", args);
        if (iio1.GetIOElementType() == iio2.GetIOElementType())
            return Task.FromResult<AddConnectionResult>("IO elements are the same type".AsError());
        foreach (var io in new[] { iio1, iio2 })
            if (!Manager.TryGetIO(io.ID, out _) || !Manager.TryGetParent(io.ID, out _))
                return Task.FromResult<AddConnectionResult>($"IO {io.ID} is not on the workspace".AsError());

        // Orders the pair so the connection's Input is the input slot whatever order the caller
        // used; for example, (a.Out, b.In) gives Input b.In and Output a.Out.
        var (input, output) = iio1.GetIOElementType() == IOElementType.Input ? (iio1, iio2) : (iio2, iio1);
        IIOConnection connection = new FakeConnection(input, output);
        // The connection is returned as a success even when AddToCache is off and the cache is
        // left unchanged.
        if (args.AddToCache) Manager.AddConnection(connection);
        return Task.FromResult<AddConnectionResult>(new Success<IIOConnection>(connection));
    }

    public void AddConnection(IIOConnection connection, AddConnectionArgs args)
    {
        Log("AddConnection", args);
        if (args.AddToCache) Manager.AddConnection(connection);
    }

    /// <summary>
    /// AddToCache is checked for each connection; with it off, nothing is written but the call is
    /// still logged.
    /// </summary>
    public void AddConnections(IEnumerable<IIOConnection> connections, AddMultipleConnectionsArgs args)
    {
        Log("AddConnections", args);
        foreach (var connection in connections)
            if (args.AddToCache) Manager.AddConnection(connection);
    }

    public Task<RemovedItemsAggregate> RemoveWorkspaceItems(IEnumerable<IEditorWorkspaceItem> items, RemoveMultipleWorkspaceItemsArgs args)
    {
        Log("RemoveItems", args);
        // items is copied here, but the Select is deferred and runs at removed.ToList() below,
        // after the loop has taken every item out of the cache. The RemovedItemData built here
        // carries no removed connections.
        var removed = items.ToList().Select(item => new RemovedItemData(new EditorItemAndPosition(item)));
        foreach (var item in items.ToList()) Manager.RemoveMacro((FakeMacro)item);
        return Task.FromResult(new RemovedItemsAggregate(removed.ToList()));
    }

    public Task<RemovedItemData> RemoveWorkspaceItem(IEditorWorkspaceItem item, RemoveWorkspaceItemArgs args)
    {
        Log("RemoveItem", args);
        // The removal data is captured before the item leaves the cache.
        var data = new RemovedItemData(new EditorItemAndPosition(item));
        Manager.RemoveMacro((FakeMacro)item);
        return Task.FromResult(data);
    }

    public IIOConnection? RemoveConnection(IIOConnection item, RemoveConnectionItemArgs args)
    {
        Log("RemoveConnection", args);
        // Removes the connection row and its line data; the IO entries stay.
        Manager.RemoveConnection(item);
        return item;
    }

    public List<IIOConnection> RemoveConnections(IEnumerable<IIOConnection> items, RemoveConnectionItemArgs args)
    {
        Log("RemoveConnections", args);
        foreach (var item in items) Manager.RemoveConnection(item);
        // items is enumerated again here to build the returned list.
        return items.ToList();
    }

    public Task MoveItems(IEnumerable<IEditorWorkspaceItem> items, Vector2D movementVector, MoveEditorItemsArgs args)
    {
        Log("MoveItems", args);
        // Each target is the item's current cached position plus the vector; for example, (40, 35)
        // moved by (10, -5) goes to (50, 30). The cast throws for anything but a FakeMacro.
        foreach (var item in items.Cast<FakeMacro>())
            Manager.UpdatePosition(item, new Point2D(item.Position.X + movementVector.X, item.Position.Y + movementVector.Y));
        return Task.CompletedTask;
    }

    public bool IsGlobalWorkspace { get; set; }
    /// <summary>
    /// Throws if read; the tests never reach it.
    /// </summary>
    public bool EnableSnapping => throw new NotImplementedException();
    public event EventHandler? LoadingFinished { add { } remove { } }
    public CurrentEditorMode CurrentMode { get; set; }
    public void AddConnection(IIOConnection connection, IConnectionEditorItem line, AddConnectionArgs args) => throw new NotImplementedException();
    public IIOConnection? RemoveConnection(IConnectionEditorItem item, RemoveConnectionItemArgs args) => throw new NotImplementedException();
    public List<IIOConnection> RemoveConnections(IEnumerable<IConnectionEditorItem> items, RemoveConnectionItemArgs args) => throw new NotImplementedException();
    public Task RemoveSelectedItems() => throw new NotImplementedException();
    public Task<List<IEditorWorkspaceItem>> GenerateWorkspaceItems(EditorItemCache editorCache, clsCacheBase simonCache,
        IEditorItemServiceManager imageSourceService, ICacheService macroEditorCacheService, IConfiguration configuration,
        IImageHandlerService imageHandlerService, ILogger? logger = null, IProgress<clsDateString>? progress = null) => throw new NotImplementedException();
    public Task GenerateIOConnections(EditorItemCache editorCache, List<DataKonfigTriggerMacro> triggerMacros, ILogger? logger = null,
        IProgress<clsDateString>? progress = null) => throw new NotImplementedException();
    public Task UpdateDatakonfigInputBlockers(Dictionary<Guid, string> dkBlockList) => throw new NotImplementedException();
    public void DrawSnappingPreview(double width, double height, (double x, double y)? position = null, bool adjustForZoom = false) => throw new NotImplementedException();
    public void RemoveSnappingPreview() => throw new NotImplementedException();
    public (double x, double y) GetMousePosition() => throw new NotImplementedException();
    public void SetConnectionReferences(List<DataKonfigTriggerMacro> triggerMacros) => throw new NotImplementedException();
    public void UpdateLayerVisuals(EditorPageLayer? layer = null) => throw new NotImplementedException();
    public void UpdateWorkspaceItemInfoName(IMacroEditorItem item) => throw new NotImplementedException();
    public void CleanUp() => throw new NotImplementedException();
}
