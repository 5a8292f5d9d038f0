/*
 * Tests the bookkeeping that EditorItemCacheManager does over an EditorItemCache, driving it
 * through TestCacheManager with FakeMacro items that each carry one input and one output. Each
 * test gets a fresh cache and manager from the constructor and fills them with Add and Connect. It
 * then reads the cache tables directly: IO entries and their parent IDs, lookups by IO ID, what
 * removing an item's connections takes away, and the issues EditorResultEvaluator reports for a
 * variable whose IOs do not match its own entry.
 */
using SiMon_Classes;
using SiMon_Common.Models;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;

namespace TorleLor.Tests.Editor.Workspace;

/// <summary>The cache bookkeeping under the workspace: IOs, lookups, removal with connections.</summary>
public class EditorItemCacheManagerTests
{
    /// <summary>
    /// _Cache is the same instance the manager writes to, so assertions on its dictionaries see
    /// every change the manager's calls make.
    /// </summary>
    private readonly EditorItemCache _Cache = new();
    private readonly TestCacheManager _Manager;

    public EditorItemCacheManagerTests() => _Manager = new TestCacheManager(_Cache);

    /// <summary>
    /// Registers the macro's item data and both its IOs, so later lookups and connections can find
    /// them.
    /// </summary>
    private FakeMacro Add(string name)
    {
        var macro = new FakeMacro(name);
        _Manager.AddMacro(macro);
        return macro;
    }

    private FakeConnection Connect(FakeMacro from, FakeMacro to)
    {
        // FakeConnection takes the input slot first, so this links from's output to to's input.
        var connection = new FakeConnection(to.In, from.Out);
        _Manager.AddConnection(connection);
        return connection;
    }

    [Fact]
    public void AddIO_RefusesADuplicateAndAnElementWithoutItem()
    {
        var macro = Add("A");
        var orphan = new FakeIO(macro, IOElementType.Input, "x") { Parent = null };

        // Add already put macro.In into the cache, so adding it again is refused; the orphan has a
        // null Parent, so it has no item to record as its owner and is refused too.
        Assert.Throws<ArgumentException>(() => _Manager.Add(macro.In));
        Assert.Throws<ArgumentException>(() => _Manager.Add(orphan));
        // Neither refused call may leave an entry behind: the keys are still just the two IOs,
        // input then output as AddMacro registered them, and each IO records the macro as its
        // parent.
        Assert.Equal([macro.In.ID, macro.Out.ID], _Cache.IOData.Keys);
        Assert.Equal(macro.ID, _Cache.IOData[macro.In.ID].ParentID);
    }

    [Fact]
    public void Lookups_FindTheIOAndItsItem_AndIgnoreEmptyOrUnknownIds()
    {
        var macro = Add("A");
        var unknown = Guid.NewGuid();

        Assert.True(_Manager.TryGetParent(macro.Out.ID, out var parent));
        // Assert.Same shows the lookup returns the very MacroItemData object AddMacro stored, not
        // a copy.
        Assert.Same(macro.Data, parent);
        Assert.False(_Manager.TryGetParent(unknown, out _));
        // Guid.Empty and unknown IDs give false rather than throwing.
        Assert.False(_Manager.TryGetIO(Guid.Empty, out _));
        Assert.False(_Manager.TryGetItem(unknown, out _));
        // Resolve drops the unknown ID and keeps the known ones in the order they were asked for.
        Assert.Equal([macro.Out.ID, macro.In.ID],
            _Manager.Resolve([macro.Out.ID, unknown, macro.In.ID]).Select(x => x.ID));
    }

    [Fact]
    public void RemoveAllConnections_RemovesOnlyTheItemsConnectionsLineDataAndIOs()
    {
        FakeMacro a = Add("A"), b = Add("B"), c = Add("C"), d = Add("D");
        Connect(a, b);
        var cd = Connect(c, d);

        // Only the A–B connection touches a. Removing a's connections must leave C–D in both the
        // connection table and its line-data table, take out a's IOs, keep b's IOs and mark the
        // cache as changed.
        _Manager.RemoveAllConnections(a);

        Assert.Equal([cd.ID], _Cache.ConnectionData.Keys);
        Assert.Equal([cd.ID], _Cache.ExtendedConnectionData.Keys);
        Assert.DoesNotContain(a.In.ID, _Cache.IOData.Keys);
        Assert.Contains(b.In.ID, _Cache.IOData.Keys);
        Assert.True(_Cache.HasUnsavedChanges);
    }

    [Fact]
    public void UpdatePosition_OfAnItemNotInTheCache_Throws()
    {
        // The macro was never added, so the manager has no entry whose position it could update.
        Assert.Throws<ArgumentException>(() => _Manager.UpdatePosition(new FakeMacro("A"), new Point2D(1, 1)));
    }

    /// <summary>
    /// A bare clsCacheBase subclass for the evaluator; all the test data sits in the editor cache.
    /// </summary>
    private sealed class EmptySimulationCache : clsCacheBase;

    /// <summary>
    /// Selects the defect the theory plants in the variable's IO setup; None is the well-formed
    /// case.
    /// </summary>
    public enum DkFault { None, TwoInputs, OutputNotCached, OutputOfOtherItem }

    /// <summary>A variable must own exactly one input and one output IO, both in the IO table.</summary>
    [Theory]
    [InlineData(DkFault.None, null)]
    [InlineData(DkFault.TwoInputs, "unexpected input-count: 2")]
    [InlineData(DkFault.OutputNotCached, "output has no entry in io collection")]
    [InlineData(DkFault.OutputOfOtherItem, "Expected parent id of output")]
    public void Evaluator_ReportsAVariableWhoseIOsAreNotItsOwn(DkFault fault, string? message)
    {
        Guid dkId = Guid.NewGuid(), inId = Guid.NewGuid(), outId = Guid.NewGuid();
        var dk = new DataKonfigItemData { ID = dkId, DataKonfigSName = "Temperature", Inputs = { [inId] = "in" }, Outputs = { [outId] = "out" } };
        _Cache.DataKonfigData.Add(dkId, dk);
        _Cache.IOData.Add(inId, new IOItemData { ID = inId, ParentID = dkId, IOName = "in", IOElementType = IOElementType.Input });
        // The input row always gets the variable as its parent. The output row is written unless
        // the case leaves it out, and for OutputOfOtherItem it gets a fresh, foreign parent ID.
        if (fault != DkFault.OutputNotCached)
            _Cache.IOData.Add(outId, new IOItemData { ID = outId, ParentID = fault == DkFault.OutputOfOtherItem ? Guid.NewGuid() : dkId, IOName = "out", IOElementType = IOElementType.Output });
        // The second input is added only to the variable's own list, after the IO rows, so the
        // variable names two inputs and the second has no IO row.
        if (fault == DkFault.TwoInputs)
            dk.Inputs.Add(Guid.NewGuid(), "in2");

        var issues = new EditorResultEvaluator(new EmptySimulationCache(), _Manager).GetIssues();

        // A well-formed variable yields no issues; each faulty case yields exactly one
        // DataKonfigHasMissingIOs issue whose text contains the expected phrase.
        if (message is null) { Assert.Empty(issues); return; }
        var issue = Assert.Single(issues);
        Assert.Equal(ConfigurationIssueType.DataKonfigHasMissingIOs, issue.IssueType);
        Assert.Contains(message, issue.IssueDescription);
    }
}
