using SiMon_Classes;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;

namespace TorleLor.Tests.Editor.Pages;

public class PageIssueTests
{
    private static EditorResultEvaluator Evaluator(PageFixture fixture)
    {
        var cache = new DummyCache();
        cache.CachedMacroVorlagen.Add(PageFixture.Template);
        return new EditorResultEvaluator(cache, new EditorItemCacheManager(fixture.Cache));
    }

    private static clsMacroMetaDataParser Meta(clsMacro macro) => new(macro);

    [Fact]
    public void Evaluator_ConnectedPage_BuildsMacrosAndVariables()
    {
        var fixture = new PageFixture();
        var evaluator = Evaluator(fixture);

        evaluator.AnalyseCurrentConfig();

        Assert.Empty(evaluator.GetIssues());
        var macros = evaluator.CreateAllMacros();
        Assert.Equal(["M1", "xTRG_SM1_PEl_THP_POWER"], macros.Select(x => x.sName));
        var meta = Meta(macros[0]);
        Assert.Equal(("HP_Model", fixture.Macro.ID.ToString()), (meta.GetMacroTemplate(), meta.GetFullMetaData().ID));
        var replace = Assert.Single(meta.GetReplaces());
        Assert.Equal(("TSource", "OUTSIDE_T", MetaValueInputType.DataKonfig), (replace.Key, replace.Value.Value, replace.Value.InputType));
        Assert.False(string.IsNullOrEmpty(macros[1].MacroText));
        // the output "$NAME$_PEl" becomes a variable named after the macro
        var dk = Assert.Single(evaluator.CreateDataKonfigs());
        Assert.Equal(("M1_PEl", clsDataKonfig.DataKonfigTyp._Numeric), (dk.sName, dk.valuetyp));
        Assert.Equal(fixture.OutConnection.ID, Assert.Single(evaluator.CreateCustomTriggerMacroData()).ConnectionID);
    }

    // An unconnected required input is an issue, unless a fixed value fills it.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Evaluator_UnconnectedRequiredInput_FlaggedUnlessFixValue(bool fixValue)
    {
        var fixture = new PageFixture();
        fixture.Cache.ConnectionData.Remove(fixture.InConnection.ID);
        if (fixValue) (fixture.TSource.MetaValueInputType, fixture.TSource.FixValue) = (MetaValueInputType.FixValue, "12.5");
        var evaluator = Evaluator(fixture);

        var issues = evaluator.GetIssues();
        var replaces = Meta(evaluator.CreateRegularMacroInstances().Single()).GetReplaces();

        if (fixValue)
        {
            Assert.Empty(issues);
            Assert.Equal(("12.5", MetaValueInputType.FixValue), (replaces["TSource"].Value, replaces["TSource"].InputType));
            return;
        }
        var issue = Assert.Single(issues);
        Assert.Equal(ConfigurationIssueType.RequiredInputMissingConnection, issue.IssueType);
        Assert.Contains("'TSource'", issue.IssueDescription);
        Assert.Empty(replaces);
    }

    // A variable must hold exactly one input and one output, both its own.
    [Theory]
    [InlineData(false, "has unexpected output-count: 0 (exp: 1)")]
    [InlineData(true, "Expected parent id of output to be dk")]
    public void Evaluator_VariableWithBrokenIO_FlaggedWithVariable(bool foreignOutput, string reason)
    {
        var fixture = new PageFixture();
        var power = fixture.Power;
        if (foreignOutput) fixture.Cache.IOData[power.Outputs.Keys.Single()].ParentID = fixture.Macro.ID;
        else power.Outputs.Clear();
        var evaluator = Evaluator(fixture);

        evaluator.AnalyseCurrentConfig();
        evaluator.AnalyseCurrentConfig();
        var issues = evaluator.GetIssues();

        var issue = Assert.Single(issues);
        Assert.Equal(ConfigurationIssueType.DataKonfigHasMissingIOs, issue.IssueType);
        Assert.StartsWith("Variable 'HP_POWER': " + reason, issue.IssueDescription);
        var group = new FixableIssueGroup(issue.IssueType, issues);
        Assert.Equal("Variable has missing input/outputs", group.Header);
        Assert.Same(power, Assert.Single(group.RelevantItems));
    }

    [Fact]
    public void Evaluator_SameMacroTwiceOnPage_Flagged()
    {
        var fixture = new PageFixture();
        var copy = new PageFixture().Macro;
        fixture.Cache.MacroData.Add(copy.ID, copy);

        var issues = Evaluator(fixture).GetIssues();

        Assert.Contains(issues, x => x.IssueType == ConfigurationIssueType.SameMacroInstanceOnSamePage && x.IssueDescription.EndsWith("M1"));
    }

    [Fact]
    public void ModelIdFinder_RepairsEmptyModelIds()
    {
        var fixture = new PageFixture();
        var page = EditorPage.Create("Page");
        page.LoadedCache = fixture.Cache;
        // by template name; by a name generated from the model type; not at all
        var macros = new[] { fixture.Macro, new PageFixture(new EditorNameGeneratorService().GenerateEditorMacroSName(PageFixture.Template)).Macro, new PageFixture("Pump_1").Macro };
        foreach (var macro in macros.Skip(1)) (macro.MacroTemplateSName, fixture.Cache.MacroData[macro.ID]) = ("Old_Template", macro);
        foreach (var macro in macros) macro.ModelID = Guid.Empty;
        fixture.Outside.ModelID = Guid.Empty;

        var result = new ModelIdFinderService(PageFixture.Resources(PageFixture.HeatPumpModel, PageFixture.VariableModel)).TryFindMissingModelIds(page);

        Assert.Equal([PageFixture.HeatPumpModel.SimulationModelId, PageFixture.HeatPumpModel.SimulationModelId, Guid.Empty], macros.Select(x => x.ModelID));
        Assert.Equal(PageFixture.VariableModel.SimulationModelId, fixture.Outside.ModelID);
        Assert.Same(macros[2], Assert.Single(result.GetMissingMacros()));
        Assert.True(result.FoundAndAssignedModelIds() && !result.HasMissingDataKonfigs());
    }

    [Fact]
    public void ModelIdFinder_NoVariableModelCached_UsesKnownId_NoCache_Invalid()
    {
        var finder = new ModelIdFinderService(PageFixture.Resources());
        var variable = new PageFixture().Outside;
        variable.ModelID = Guid.Empty;

        Assert.True(finder.TryFindMissingModelId(variable, out var id));
        Assert.Equal(new Guid("9e514751-aa63-4911-89f3-9fedea8a56e6"), id);
        Assert.False(finder.TryFindMissingModelIds(EditorPage.Create("Not loaded")).ResultsAreValid);
    }
}
