/*
 * Tests exporting editor pages to .pageexport zip archives and importing them back. The source
 * services know both the heat-pump and the variable model. ExportAndLoad writes one fixture page
 * into a fresh temp directory and loads the file back by its derived name. Other tests analyse a
 * loaded export against targets with differing models and variables, re-key an item cache for
 * import, and refuse exports with unknown models or existing files. They also reject broken
 * archives and check CSV quoting in the activity log export. Logging goes to a Fake whose recorded
 * calls are searched by prefix.
 */
using System.IO.Compression;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;

namespace TorleLor.Tests.Editor.Pages;

public class PageExportImportTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own temp directory, deleted recursively in Dispose.
    /// </summary>
    private readonly string _Dir = Directory.CreateTempSubdirectory("pageexport").FullName;
    /// <summary>
    /// The source services use an editor cache that holds the heat-pump editor model and no
    /// variables.
    /// </summary>
    private readonly (PageSynchronisationServiceManager Manager, Fake<TorleLor.Contracts.ILoggingManager> Log) _Source =
        PageFixture.Services(PageFixture.EditorCache(), PageFixture.HeatPumpModel, PageFixture.VariableModel);

    public void Dispose() => Directory.Delete(_Dir, true);

    private static EditorPage Page(PageFixture fixture)
    {
        // The name contains spaces and a slash, so the export file name derived from it must be
        // sanitised.
        var page = EditorPage.Create("heat pump/page 1", "Plant room");
        page.LoadedCache = fixture.Cache;
        return page;
    }

    private PageExportService Exporter() => new(_Source.Manager, new StrongReferenceMessenger());

    /// <summary>Exports as "export all pages" does, on a machine knowing both models, and loads it back.</summary>
    private async Task<EditorPageExport> ExportAndLoad(PageFixture fixture)
    {
        Assert.True(await Exporter().ExportPageConfiguration([Page(fixture)], _Dir));
        // The expected file name follows from the page name: heat pump becomes HeatPump, the slash
        // becomes an underscore, and page 1 becomes page1.
        Assert.True(new PageImportService(_Source.Manager).TryLoadingPageExportFile(Path.Combine(_Dir, "HeatPump_page1.pageexport"), out var export));
        return export;
    }

    [Fact]
    public void FileNameSuggestion_HeaderWithoutSpaces_ReplacesInvalidCharactersToo()
    {
        // The header Plant/room has no spaces, so only the slash is replaced, with an underscore.
        Assert.Equal("Plant_room", Exporter().GeneratePageHeaderFileNameSuggestion(EditorPage.Create("Plant/room", "")));
    }

    [Fact]
    public async Task Export_ThenImport_RoundTripsPageAndRequirements()
    {
        var fixture = new PageFixture();

        var export = await ExportAndLoad(fixture);

        using (var zip = ZipFile.OpenRead(Path.Combine(_Dir, "HeatPump_page1.pageexport")))
            Assert.Equal(["data.json", "functions.json", "info.json", "variables.json"], zip.Entries.Select(x => x.FullName).Order());
        var info = export.PageInformation;
        Assert.Equal(("heat pump/page 1", "Plant room"), (info.Name, info.Description));
        Assert.Equal(PageFixture.HeatPumpModel.SimulationModelId, Assert.Single(info.RequiredFunctionModels).ModelId);
        Assert.Equal("DataKonfig", Assert.Single(info.RequiredVariableModels).ModelTypeName);
        Assert.Equal("Heat pump", Assert.Single(export.FunctionModels).Name);
        Assert.Equal(["HP_POWER", "OUTSIDE_T"], export.VariableData.Select(x => x.VariableName).Order());
        var cache = export.ItemCache;
        // The item data keeps template and macro short names, the required flag and the connection
        // endpoints under their original IDs.
        Assert.Equal(("HP_Model", "M1"), (cache.MacroData[fixture.Macro.ID].MacroTemplateSName, cache.MacroData[fixture.Macro.ID].MacroSName));
        Assert.True(cache.IOData[fixture.TSource.ID].IsRequired);
        Assert.Equal(fixture.TSource.ID, cache.ConnectionData[fixture.InConnection.ID].InputID);

        // The target holds both models and the variable OUTSIDE_T: only HP_POWER is new
        var (target, _) = PageFixture.Services(PageFixture.EditorCache("OUTSIDE_T"), PageFixture.HeatPumpModel, PageFixture.VariableModel);
        var analyser = new PageExportAnalyser(target, export);
        analyser.CollectRequirementInformation();
        // Both models exist on the target, so all requirements are met; of the two variables, only
        // HP_POWER is flagged as not yet in the cache.
        Assert.True(analyser.AllRequiredItemsExist);
        Assert.Equal("M1", Assert.Single(Assert.Single(analyser.ImportFunctions).ItemsForModel).ItemData.MacroSName);
        Assert.Equal(["HP_POWER"], analyser.ImportVariables.Where(x => !x.ExistsInCache).Select(x => x.VariableName));
    }

    [Fact]
    public async Task Analyser_ModelMissingOnTarget_ReportsItsFunctions()
    {
        var export = await ExportAndLoad(new PageFixture());
        // The target lacks the heat-pump model, so its function is listed as missing rather than
        // importable, and a warning naming HP_Model is logged.
        var (target, log) = PageFixture.Services(PageFixture.EditorCache(), PageFixture.VariableModel);

        var analyser = new PageExportAnalyser(target, export);
        analyser.CollectRequirementInformation();

        Assert.False(analyser.AllRequiredItemsExist);
        Assert.False(analyser.HasMissingVariableModels);
        var missing = Assert.Single(analyser.MissingFunctionModels);
        Assert.Equal(("HP_Model", "M1"), (missing.TypeName, Assert.Single(missing.ItemsForModel).MacroSName));
        Assert.Empty(analyser.ImportFunctions);
        Assert.Contains(log.Calls, x => x.StartsWith("LogWarning") && x.Contains("HP_Model"));
    }

    [Fact]
    public async Task UpdateCacheForImport_GivesNewIdsAndKeepsLinks()
    {
        var fixture = new PageFixture();
        // Routing points are added to the incoming connection so the test can check that they
        // follow the connection to its new ID.
        fixture.Cache.ExtendedConnectionData.Add(fixture.InConnection.ID, new ExtendedConnectionItemData(fixture.InConnection.ID) { Points = [(1, 2)] });
        var cache = (await ExportAndLoad(fixture)).ItemCache;

        // Re-keys the loaded cache in place.
        new PageImportService(_Source.Manager).UpdateCacheForImport(cache);

        // No ID from the source cache survives, and the checks below confirm that links point at
        // the new IDs.
        Assert.Empty(cache.GetAllUniqueIds().Intersect(fixture.Cache.GetAllUniqueIds()));
        var (macroId, macro) = Assert.Single(cache.MacroData);
        Assert.Equal(macroId, macro.ID);
        // The macro short name is regenerated from the template type plus an 8-hex-digit suffix.
        Assert.Matches("^HP_Model_[0-9a-f]{8}$", macro.MacroSName);
        var input = cache.IOData[Assert.Single(macro.Inputs).Key];
        Assert.Equal(("TSource", macroId), (input.IOName, input.ParentID));
        Assert.Same(macro, input.Parent);
        var outside = cache.DataKonfigData.Values.Single(x => x.DataKonfigSName == "OUTSIDE_T");
        var (connectionId, connection) = cache.ConnectionData.Single(x => x.Value.InputID == input.ID);
        Assert.Equal(outside.Outputs.Keys.Single(), connection.OutputID);
        Assert.Same(outside, cache.IOData[connection.OutputID].Parent);
        Assert.Equal((1.0, 2.0), Assert.Single(cache.ExtendedConnectionData[connectionId].Points));
    }

    [Fact]
    public async Task Export_ModelUnknownLocally_RefusedWithoutFile()
    {
        var (manager, log) = PageFixture.Services(PageFixture.EditorCache(), PageFixture.HeatPumpModel);

        // These services lack the variable model, so export reports false, writes no file and logs
        // an error.
        Assert.False(await new PageExportService(manager, new StrongReferenceMessenger()).ExportPageConfiguration(Page(new PageFixture()), _Dir, "Plant"));

        Assert.Empty(Directory.GetFiles(_Dir));
        Assert.Contains(log.Calls, x => x.StartsWith("LogError: Did not find every simulation model"));
    }

    [Fact]
    public async Task Export_ExistingFile_KeptUnlessOverwriteAsked()
    {
        var exporter = Exporter();
        var page = Page(new PageFixture());

        // A dotted name as a user may type it: the file written is the file checked for
        Assert.True(await exporter.ExportPageConfiguration(page, _Dir, "Plant.v2"));
        Assert.True(exporter.DoesPageExportAlreadyExist(page, _Dir, "Plant.v2"));
        var file = Assert.Single(Directory.GetFiles(_Dir));
        // Replacing the file content with a marker shows whether a later export rewrote it.
        File.WriteAllText(file, "kept");

        // Without overwriteExistingFiles, export reports false and leaves the file as it was.
        Assert.False(await exporter.ExportPageConfiguration(page, _Dir, "Plant.v2"));
        Assert.Equal("kept", File.ReadAllText(file));
        Assert.True(await exporter.ExportPageConfiguration(page, _Dir, "Plant.v2", overwriteExistingFiles: true));
        Assert.NotEqual("kept", File.ReadAllText(file));
    }

    // Not an archive (extraction throws), and an archive lacking data.json
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Import_BrokenFile_FailsCleanly(bool zipWithoutData)
    {
        var path = Path.Combine(_Dir, "broken.pageexport");
        if (zipWithoutData)
        {
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            using var writer = new StreamWriter(zip.CreateEntry("info.json").Open());
            writer.Write("{\"Name\":\"Page\"}");
        }
        else File.WriteAllText(path, "not a zip");

        // Both cases report false with a null export; a non-zip file logs an error, and a zip
        // without data.json logs a warning about the item cache.
        Assert.False(new PageImportService(_Source.Manager).TryLoadingPageExportFile(path, out var export));

        Assert.Null(export);
        Assert.Contains(_Source.Log.Calls, x => x.StartsWith(zipWithoutData ? "LogWarning: Failed to load item cache" : "LogError"));
    }

    private sealed class ActivityLog(TorleLor.Editor.Interfaces.Services.IEditorActivityLogService service)
        : TorleLor.Editor.ViewModels.EditorActivityLogViewModel(null!, service)
    {
        /// <summary>
        /// Exposes the protected CSV builder of the activity log view model for the test.
        /// </summary>
        public string Csv() => CreateActivityLogStringBuilder().ToString();
    }

    // A message holding a comma and quotes stays one Text column in the exported activity CSV.
    [Fact]
    public void ActivityLogCsv_MessageWithCommaAndQuotes_StaysInTheTextColumn()
    {
        var (service, fake) = Fake<TorleLor.Editor.Interfaces.Services.IEditorActivityLogService>.Create();
        fake.Returns["get_Activities"] = new System.Collections.ObjectModel.ObservableCollection<SiMon_Classes.clsDateString>
            { new("Added \"Roof, south\" to active pages", new DateTime(2024, 1, 31, 14, 25, 0)) };

        // Splitting on the platform newline, with empty entries removed, leaves the header plus
        // one data row.
        var lines = new ActivityLog(service).Csv().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

        Assert.Equal("Date,Text", lines[0]);
        Assert.Equal(2, lines.Length);
        Assert.StartsWith("2024-01-31 ", lines[1]);
        // The field is wrapped in quotes and its inner quotes are doubled, so the comma stays
        // inside the Text column.
        Assert.EndsWith(",\"Added \"\"Roof, south\"\" to active pages\"", lines[1]);
    }
}
