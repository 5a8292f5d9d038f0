/*
 * These tests run EditorPageDtoValidator against a page that PageBuilder builds in a consistent
 * state and then breaks in one specific way per case. PageBuilder exposes its ids, items and cache
 * so a test can edit them in place before building the validator. The validator sees those edits
 * because they land in the lists and dictionaries the page itself holds. Each test checks
 * Validate's return value, the Success and Validated flags and the text of the collected
 * FailureReasons. Further tests show how the expected IO counts and SkipOnFirstValidationIssue
 * change what gets checked and collected.
 */
using SiMon_Classes;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Services.Validation;

namespace TorleLor.Tests.Shared;

/// <summary>
/// A page with one function (macro) and one variable (data configuration), each with one input and
/// one output, and a connection from the variable's output to the function's input.
/// </summary>
internal sealed class PageBuilder
{
    /// <summary>
    /// The ids are public so that fault cases can point at one specific item or IO and rebuild it.
    /// </summary>
    public readonly Guid ModelId = Guid.NewGuid(), MacroId = Guid.NewGuid(), DkId = Guid.NewGuid();
    public readonly Guid MacroIn = Guid.NewGuid(), MacroOut = Guid.NewGuid(), DkIn = Guid.NewGuid(), DkOut = Guid.NewGuid();
    public readonly MacroItemDTO Macro;
    public readonly DataKonfigItemDTO Dk;
    public readonly EditorPageDto Page;

    public PageBuilder()
    {
        Macro = new(MacroId, ModelId, "Boiler", "Boiler1", "Boiler", (0, 0), 1,
            new() { [MacroIn] = "in" }, new() { [MacroOut] = "out" });
        Dk = new(DkId, Guid.Empty, "Temperature", "Temperature", (5, 5), false,
            new() { [DkIn] = "in" }, new() { [DkOut] = "out" });
        var cache = EditorItemCacheDTOHelper.Empty;
        cache.MacroData.Add(Macro);
        cache.DataKonfigData.Add(Dk);
        // The order matters: the DkIoOfOtherItem case replaces index 2, which is the IO with id
        // DkIn.
        cache.IOData.AddRange([Io(MacroIn, MacroId), Io(MacroOut, MacroId), Io(DkIn, DkId), Io(DkOut, DkId)]);
        cache.ConnectionData.Add(new ConnectionItemDTO(Guid.NewGuid(), MacroIn, DkOut));
        Page = new EditorPageDto(Guid.NewGuid(), "Page 1", "", cache);
    }

    public EditorItemCacheDTO Cache => Page.EditorItemCache;

    /// <summary>
    /// A new dictionary is built on every access, so clearing the one a test fetched leaves later
    /// reads untouched. The counts 1 and 1 match the macro's single input and single output under
    /// ModelId.
    /// </summary>
    public Dictionary<Guid, ExpectedIOCount> Expected => new() { [ModelId] = new(ModelId, "Boiler", 1, 1) };

    /// <summary>
    /// Only the id and the parent vary between IO items, so a fault case can rebuild an IO with
    /// another parent and nothing else changed.
    /// </summary>
    public static IOItemDTO Io(Guid id, Guid parent) => new(id, parent, "io", "", "", "", false, false, false, 0,
        clsDataKonfig.DataKonfigTyp._Numeric, IOElementType.Input, MetaValueInputType.DataKonfig);
}

public class EditorPageValidationTests
{
    [Fact]
    public void ConsistentPage_PassesWithExpectedIOCounts()
    {
        var b = new PageBuilder();
        var validator = new EditorPageDtoValidator(b.Page, b.Expected);

        Assert.True(validator.Validate());
        Assert.True(validator.Success);
        Assert.True(validator.Validated);
        Assert.Empty(validator.FailureReasons);
    }

    public enum Fault { NoCache, DkWithTwoInputs, DkIoMissing, DkIoOfOtherItem, ConnectionToUnknownIo, ConnectionWithoutOutput, IoOfNoItem, IoWithEmptyParent, FunctionWithoutInputs, ModelNotExpected }

    [Theory]
    [InlineData(Fault.NoCache, "Cache was null")]
    [InlineData(Fault.DkWithTwoInputs, "has 2 inputs (required: 1)")]
    [InlineData(Fault.DkIoMissing, "output has no entry in io collection")]
    [InlineData(Fault.DkIoOfOtherItem, "Expected parent id of input to be dk")]
    [InlineData(Fault.ConnectionToUnknownIo, "input has no entry in io collection")]
    [InlineData(Fault.ConnectionWithoutOutput, "output id was default value")]
    [InlineData(Fault.IoOfNoItem, "Found io without parent")]
    [InlineData(Fault.IoWithEmptyParent, "has invalid parent id")]
    [InlineData(Fault.FunctionWithoutInputs, "Expected model Boiler")]
    [InlineData(Fault.ModelNotExpected, "Did not find model id in expected counts")]
    public void BrokenPage_FailsWithItsReason(Fault fault, string reason)
    {
        var b = new PageBuilder();
        var page = b.Page;
        var expected = b.Expected;
        switch (fault)
        {
            // `with` makes a new page, so only the local page loses its cache and b.Page keeps it.
            case Fault.NoCache: page = page with { EditorItemCache = null! }; break;
            case Fault.DkWithTwoInputs: b.Dk.Inputs!.Add(Guid.NewGuid(), "in2"); break;
            case Fault.DkIoMissing: b.Cache.IOData.RemoveAll(x => x.ID == b.DkOut); break;
            // The IO keeps DkIn's id but gets the macro as its parent, so the Dk lists an input
            // whose IO belongs to another item.
            case Fault.DkIoOfOtherItem: b.Cache.IOData[2] = PageBuilder.Io(b.DkIn, b.MacroId); break;
            case Fault.ConnectionToUnknownIo: b.Cache.ConnectionData[0] = b.Cache.ConnectionData[0] with { InputID = Guid.NewGuid() }; break;
            case Fault.ConnectionWithoutOutput: b.Cache.ConnectionData[0] = b.Cache.ConnectionData[0] with { OutputID = Guid.Empty }; break;
            // A fresh random parent matches no macro or Dk. The next case uses Guid.Empty instead,
            // which the validator reports with a different message.
            case Fault.IoOfNoItem: b.Cache.IOData.Add(PageBuilder.Io(Guid.NewGuid(), Guid.NewGuid())); break;
            case Fault.IoWithEmptyParent: b.Cache.IOData.Add(PageBuilder.Io(Guid.NewGuid(), Guid.Empty)); break;
            // The macro now has 0 inputs, against the 1 expected for ModelId.
            case Fault.FunctionWithoutInputs: b.Macro.Inputs!.Clear(); break;
            // This clears the dictionary fetched once above, so ModelId has no entry when the
            // validator looks it up.
            case Fault.ModelNotExpected: expected.Clear(); break;
        }
        var validator = new EditorPageDtoValidator(page, expected);

        Assert.False(validator.Validate());
        Assert.False(validator.Success);
        Assert.Contains(validator.FailureReasons, f => f.FailureReason.Contains(reason));
    }

    [Fact]
    public void WithoutExpectedCounts_FunctionIOsAreNotChecked()
    {
        var b = new PageBuilder();
        b.Macro.Inputs!.Clear();

        // Without expected counts, the function's zero inputs pass. With them, the same page
        // fails.
        Assert.True(new EditorPageDtoValidator(b.Page).Validate());
        Assert.False(new EditorPageDtoValidator(b.Page, b.Expected).Validate());
    }

    [Fact]
    public void AllIssuesAreCollected_UnlessSkippingOnTheFirst()
    {
        var b = new PageBuilder();
        // The first Dk loses its only input. The copy added next, with a new id and its own empty
        // dictionaries, has none either, so each Dk yields one failure.
        b.Dk.Inputs!.Clear();
        b.Cache.DataKonfigData.Add(b.Dk with { ID = Guid.NewGuid(), Inputs = new(), Outputs = new() });

        var all = new EditorPageDtoValidator(b.Page);
        all.Validate();
        var first = new EditorPageDtoValidator(b.Page);
        first.Settings.SkipOnFirstValidationIssue = true;
        first.Validate();

        // `all` collects both issues, while `first` stops after the first one it meets.
        Assert.Equal(2, all.FailureReasons.Count);
        Assert.Single(first.FailureReasons);
    }
}
