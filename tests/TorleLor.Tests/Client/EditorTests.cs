/*
 * Registers the editor's services into the client harness and tests the simulation editor end to
 * end. EditorParts.Add is passed to ClientHarness.StartAsync, so the container holds the page,
 * cache, synchronisation, import/export and validation services. EditorTests opens a definition
 * whose pages are built from DTOs, acts through IMacroEditorCommandReceiver and compares the
 * editor's pages with those the API's ApiStore holds. Names, folders, file paths and yes/no
 * answers are queued in order with h.Dialogs.Script before each command that asks. The last test
 * wires the settings flyouts by hand with its own messenger and no harness.
 */
using System.IO.Compression;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Classes;
using SiMon_Common.Messages.Async;
using SiMon_Common.Services.Notifications;
using TorleLor.Api;
using TorleLor.Client.Library;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Validation;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.ViewModels;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Services.Validation;

namespace TorleLor.Tests.Client;

/// <summary>
/// The editor's services from 008 joined as 007's AddMacroEditor joins them (the WPF workspace,
/// window host and macro editor view stay 003's placeholders), with the dialog controller, a page
/// import summary without its WPF lists, and validation logs written under the test's folder.
/// </summary>
internal static class EditorParts
{
    /// <summary>
    /// Called with the harness's service collection; the singletons give one shared instance of
    /// each editor service per harness.
    /// </summary>
    public static void Add(IServiceCollection services)
    {
        ModalDialogs.Add(services);
        services.AddSingleton<IEditorMacroSNameGenerator, EditorNameGeneratorService>();
        services.AddSingleton<IEditorPageMappingService, EditorPageMappingService>();
        services.AddSingleton<IEditorItemFinderService, EditorItemFinderService>();
        services.AddSingleton<ICacheService, EditorCacheService>();
        services.AddSingleton<IPageService, ApiPageService>();
        services.AddSingleton<IModelIdFinderService, ModelIdFinderService>();
        services.AddSingleton<IEditorWorkspaceHistoryService, EditorWorkspaceHistoryService>();
        services.AddSingleton<IPageSynchronisationService, PageSynchronisationService>();
        services.AddSingleton<IPageSynchronisationServiceManager, PageSynchronisationServiceManager>();
        services.AddSingleton<IPageExportService, PageExportService>();
        services.AddSingleton<IPageImportService, PageImportService>();
        // The import overview is transient, so each import gets a new instance, registered as the
        // subclass below whose list hooks do nothing.
        services.AddTransient<PageImportOverviewViewModel, PageImportOverview>();
        // Validation logs go to a validation folder beside the configured help files path; the
        // Save test expects its log under h.TempFolder/validation.
        services.AddSingleton<IValidationLogService>(p =>
            new FolderValidationLog(Path.Combine(Path.GetDirectoryName(p.GetRequiredService<IConfiguration>()[ClientConstants.PathsHelpFilesKey])!, "validation")));
    }

    /// <summary>
    /// Each of the four update hooks is overridden with an empty body, so nothing runs when the
    /// import lists change.
    /// </summary>
    private sealed class PageImportOverview(IPageSynchronisationServiceManager manager, IMessenger messenger) : PageImportOverviewViewModel(manager, messenger)
    {
        protected override void ImportVariablesUpdated() { }
        protected override void ImportFunctionsUpdated() { }
        protected override void MissingFunctionModelsUpdated() { }
        protected override void MissingVariableModelsUpdated() { }
    }

    /// <summary>
    /// Only Location is overridden, pointing the base log service at the given folder.
    /// </summary>
    private sealed class FolderValidationLog(string folder) : ValidationLogService
    {
        protected override string Location => folder;
    }
}

[Collection("Client")]
public class EditorTests
{
    /// <summary>A page holding the battery, with its input and four outputs unless left out.</summary>
    private static EditorPageDto BatteryPage(Guid modelId, string header, bool withIOs = true, bool powerRequired = false)
    {
        // A new macro id on every call keeps two battery pages from sharing ids.
        var macroId = Guid.NewGuid();
        (string Name, IOElementType Type)[] ends = withIOs
            ? [("Power", IOElementType.Input), ("ChargeLevel", IOElementType.Output), ("Surplus", IOElementType.Output), ("CanCharge", IOElementType.Output), ("CanDischarge", IOElementType.Output)]
            : [];
        // Each IO's index becomes its position; only the Power input can be required, and only
        // when powerRequired is set. With withIOs false the list is empty.
        var ios = ends.Select((x, i) => new IOItemDTO(Guid.NewGuid(), macroId, x.Name, x.Name, "", "Home battery", powerRequired && x.Type == IOElementType.Input, false, false, i,
            clsDataKonfig.DataKonfigTyp._Numeric, x.Type, MetaValueInputType.DataKonfig)).ToList();
        // Inputs and outputs are maps from IO id to IO name; with all IOs that is one input and
        // four outputs, and with none both maps are empty.
        var macro = new MacroItemDTO(macroId, modelId, "SimulationBattery", "Battery1", "Home battery", (120, 80), 1,
            ios.Where(x => x.IOElementType == IOElementType.Input).ToDictionary(x => x.ID, x => x.IOName),
            ios.Where(x => x.IOElementType == IOElementType.Output).ToDictionary(x => x.ID, x => x.IOName));
        return new EditorPageDto(Guid.NewGuid(), header, "", new EditorItemCacheDTO([macro], ios, [], [], [], [], []));
    }

    private static EditorPageDto EmptyPage(string header) => new(Guid.NewGuid(), header, "", new EditorItemCacheDTO([], [], [], [], [], [], []));

    /// <summary>Opens the editor from the side menu for the selected simulation and waits for its landing page.</summary>
    private static async Task<(EditorViewModel Editor, Guid DefinitionId)> OpenEditor(ClientHarness h, Func<Guid, EditorPageDto[]> pages)
    {
        // The definition is named House and made the active simulation; pages receives the
        // harness's battery model id so the macros carry it.
        var main = await BatterySimulation.OpenMain(h);
        var definition = await BatterySimulation.CreateAndSelect(h, "House", pages(BatterySimulation.ModelId(h)));
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationEditor);
        var editor = Assert.IsType<EditorViewModel>(main.ActiveViewModel);
        // The title stays empty until the landing page has loaded, so a non-empty title means the
        // editor is ready.
        await ClientHarness.WaitUntil(() => editor.WorkspaceTitle != "");
        return (editor, definition.SimulationId);
    }

    /// <summary>
    /// Reads the pages straight from the API's store, not through the client, so assertions see
    /// what Save wrote.
    /// </summary>
    private static List<EditorPageDto> StoredPages(ClientHarness h, Guid definitionId) =>
        h.Api!.Services.GetRequiredService<ApiStore>().Definitions[definitionId].Pages;

    [Fact]
    public async Task Editor_OpensTheSelectedDefinitionsPages_SaveWritesThemBackWithAnAddedPage()
    {
        await using var h = await ClientHarness.StartAsync(EditorParts.Add);
        var (editor, definitionId) = await OpenEditor(h, model => [BatteryPage(model, "Ground floor"), EmptyPage("Roof")]);
        IMacroEditorCommandReceiver receiver = editor;

        Assert.Equal("Ground floor", editor.WorkspaceTitle);
        Assert.Equal("House", editor.CurrentDefinitionIdentifier);
        Assert.Equal(["Ground floor", "Roof"], editor.AvailablePages.Select(x => x.PageHeader));
        Assert.Equal("Battery1", Assert.Single(editor.AvailablePages[0].LoadedCache!.MacroData.Values).MacroSName);

        // A page named like an existing one is renamed through the name question first.
        h.Dialogs.Script("Cellar");
        // The scripted Cellar answers that name question, and the new page is appended last.
        await receiver.AddPage(EditorPage.Create("Roof", ""));
        Assert.Equal(["Ground floor", "Roof", "Cellar"], editor.AvailablePages.Select(x => x.PageHeader));

        await receiver.Save();
        var stored = StoredPages(h, definitionId);
        Assert.Equal(["Ground floor", "Roof", "Cellar"], stored.Select(x => x.Header));
        var macro = Assert.Single(stored[0].EditorItemCache.MacroData);
        // The stored macro keeps its model, name and connection maps: one input and four outputs,
        // plus all five IOs in IOData.
        Assert.Equal((BatterySimulation.ModelId(h), "Battery1", 1, 4), (macro.ModelID, macro.MacroSName, macro.Inputs!.Count, macro.Outputs!.Count));
        Assert.Equal(5, stored[0].EditorItemCache.IOData.Count);
        // The success message ends with a newline followed by the definition's identifier.
        Assert.Contains(h.Messages, x => x.EndsWith("\nHouse"));
        Assert.DoesNotContain(h.Messages, x => x.StartsWith("Validation of the saved configuration"));
        Assert.False(editor.EditorHasUnsavedContent);
        // Saving also records the definition exactly once among the recent projects.
        var recent = Assert.Single(await h.Get<IStorageService>().GetRecentProjects(10));
        Assert.Equal(definitionId, recent.SimulationId);
    }

    [Fact]
    public async Task Save_APageFailingValidation_IsStillSaved_TheWarningNamesItsLogFile_AnEditorWithoutDefinitionSavesNothing()
    {
        await using var h = await ClientHarness.StartAsync(EditorParts.Add);
        // An editor that opened no definition has nothing to save.
        await ((IMacroEditorCommandReceiver)h.Get<EditorViewModel>()).Save();
        // The faulty id is reported as a message rather than thrown, and the text is matched
        // exactly.
        Assert.Contains("Couldn´t save definition due to faulty ID", h.Messages);

        // The battery without its inputs and outputs.
        var (editor, definitionId) = await OpenEditor(h, model => [BatteryPage(model, "Ground floor", withIOs: false)]);
        // Without IOs the page fails validation, yet Save still stores it, as the last assertion
        // on the stored macro shows.
        await ((IMacroEditorCommandReceiver)editor).Save();

        // h.Shown keeps each notification with its details; the details quote the log file's path
        // in single quotes.
        var warning = h.Shown.Single(x => x.Message.StartsWith("Validation of the saved configuration found some issues"));
        var details = Assert.IsType<TextNotificationDetails>(warning.Details).DetailMessage;
        // Exactly one log file is in the validation folder after the single failing save, and it
        // names the page content.
        var log = Assert.Single(Directory.GetFiles(Path.Combine(h.TempFolder, "validation")));
        Assert.Contains($"'{log}'", details);
        Assert.Contains("Editor page content", File.ReadAllText(log));
        Assert.Equal("Battery1", Assert.Single(Assert.Single(StoredPages(h, definitionId)).EditorItemCache.MacroData).MacroSName);
    }

    [Fact]
    public async Task PageExport_WritesPageFiles_ImportAddsTheExportedPageUnderAFreeName()
    {
        await using var h = await ClientHarness.StartAsync(EditorParts.Add);
        var (editor, definitionId) = await OpenEditor(h, model => [BatteryPage(model, "Ground floor"), EmptyPage("Roof")]);
        IMacroEditorCommandReceiver receiver = editor;
        var folder = Directory.CreateDirectory(Path.Combine(h.TempFolder, "exports")).FullName;
        var groundFloor = editor.AvailablePages[0];

        // Folder dialog cancelled: nothing is written.
        await receiver.ExportPage(groundFloor);
        Assert.Empty(Directory.GetFiles(folder));

        // The folder goes first as the folder dialog's answer, then the file name; casting the
        // array to object keeps it one answer instead of spreading it over the params list.
        h.Dialogs.Script((object)new[] { folder }, "ground");
        await receiver.ExportPage(groundFloor);
        var file = Path.Combine(folder, "ground.pageexport");
        // A page export is a zip archive holding four JSON entries.
        using (var archive = ZipFile.OpenRead(file))
            Assert.Equal(["data.json", "functions.json", "info.json", "variables.json"], archive.Entries.Select(x => x.FullName).Order());
        // Assert.Single with a value demands exactly one Export complete message; the declined
        // overwrite below must not add a second.
        Assert.Single(h.Messages, "Export complete");

        // The file exists and overwriting is declined: no second export.
        h.Dialogs.Script((object)new[] { folder }, "ground", YesNoCancelDialogResult.No);
        await receiver.ExportPage(groundFloor);
        Assert.Single(h.Messages, "Export complete");

        h.Dialogs.Script((object)new[] { folder });
        // Exporting all pages asks only for the folder and names each file from its page header,
        // giving GroundFloor and Roof beside the earlier ground export.
        await receiver.ExportAllPages();
        // Ordinal ordering puts the uppercase names before the lowercase ground.
        Assert.Equal(["GroundFloor.pageexport", "Roof.pageexport", "ground.pageexport"], Directory.GetFiles(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal));

        var dialogs = h.Get<ModalDialogControllerViewModel>();
        // The file dialog is answered with the path of the earlier single-page export.
        h.Dialogs.Script((object)new[] { file });
        await receiver.ImportPage();
        // Import first shows its overview as the current modal dialog instead of adding the page
        // straight away.
        var overview = Assert.IsAssignableFrom<PageImportOverviewViewModel>(dialogs.CurrentDialog);
        Assert.Equal("Ground floor", overview.EditorPageInformation?.Name);
        Assert.True(overview.AllRequiredItemsExist);

        // The suggested name is taken (in any case), so the name is asked again.
        h.Dialogs.Script("ground floor", "Ground floor copy");
        await overview.AcceptImportCommand.ExecuteAsync(null);
        // Import finishes asynchronously, so the test waits for its message before checking that
        // the dialog has closed.
        await ClientHarness.WaitUntil(() => h.Messages.Contains("Import complete"));
        Assert.Null(dialogs.CurrentDialog);
        // Two prompts with this text show that the first name was refused before Ground floor copy
        // was taken.
        Assert.Equal(2, h.Dialogs.Asked.Count(x => x == "Please enter a page name"));
        Assert.Equal(["Ground floor", "Roof", "Ground floor copy"], editor.AvailablePages.Select(x => x.PageHeader));
        var original = Assert.Single(groundFloor.LoadedCache!.MacroData.Values);
        var imported = Assert.Single(editor.AvailablePages[2].LoadedCache!.MacroData.Values);
        Assert.Equal(original.ModelID, imported.ModelID);
        // The imported macro keeps its model but gets a new id, so it cannot clash with the
        // exported page's macro.
        Assert.NotEqual(original.ID, imported.ID);

        await receiver.Save();
        var stored = StoredPages(h, definitionId);
        Assert.Equal("Ground floor copy", stored[2].Header);
        // Save writes the imported macro under that new id on the third page.
        Assert.Equal(imported.ID, Assert.Single(stored[2].EditorItemCache.MacroData).ID);
    }

    [Fact]
    public async Task CheckForIssues_FlagsThePageWithAnUnconnectedRequiredInput_ShowIssuesOpensItsCacheAnalysis()
    {
        await using var h = await ClientHarness.StartAsync(EditorParts.Add);
        // Only the Ground floor battery marks Power as required, and neither page connects it, so
        // only that page should be flagged.
        var (editor, _) = await OpenEditor(h, model => [BatteryPage(model, "Ground floor", powerRequired: true), BatteryPage(model, "Roof")]);
        IMacroEditorCommandReceiver receiver = editor;
        var opened = new List<OpenCacheAnalysisWindowMessage>();
        // A list registered as recipient collects every cache analysis open request sent on the
        // harness messenger.
        h.Messenger.Register<List<OpenCacheAnalysisWindowMessage>, OpenCacheAnalysisWindowMessage>(opened, (list, message) => list.Add(message));

        await receiver.CheckForIssues();
        Assert.True(editor.AnyConfigIssues);
        Assert.Equal([true, false], editor.AvailablePages.Select(x => x.HasIssues));
        Assert.Contains("There are some issues with the configuration. Pages with issues are highlighted.", h.Messages);

        await receiver.ShowIssuesForPage(editor.AvailablePages[0]);
        var opening = Assert.Single(opened);
        // The request carries that page's own cache and asks to open on the Issues section.
        Assert.Same(editor.AvailablePages[0].LoadedCache, opening.EditorItemCache);
        Assert.Equal(EditorCacheAnalysisViews.Issues, opening.StartSection);
    }

    // Switching the settings flyout away from edited page properties asks first; "Yes" saves the edit.
    [Fact]
    public void SettingsFlyout_SwitchingAwayFromEditedPageProperties_AsksAndSaves()
    {
        // This test uses its own StrongReferenceMessenger and starts no harness.
        var messenger = new StrongReferenceMessenger();
        // The fake dialog service answers Yes when asked about unsaved page information.
        var (dialogs, dialogFake) = TorleLor.Tests.Editor.Pages.Fake<IMacroEditorDialogService>.Create();
        dialogFake.Returns[nameof(IMacroEditorDialogService.AskUserHowToProceedWithUnsavedEditorPageInformation)] = Task.FromResult(YesNoCancelDialogResult.Yes);
        var properties = new TorleLor.Editor.ViewModels.Flyouts.PagePropertiesFlyoutViewModel(dialogs, messenger);
        var executionOrder = new TorleLor.Editor.ViewModels.Flyouts.ExecutionOrderFlyoutViewModel(messenger);
        var manager = new EditorSettingsFlyoutViewModelManagerService(properties, executionOrder, null!, new TorleLor.Editor.ViewModels.Flyouts.EmptyFlyoutViewModel(), null!);
        var flyout = new TorleLor.Editor.ViewModels.Flyouts.SettingsFlyoutViewModel(manager, messenger);
        var page = EditorPage.Create("Roof");

        // Opening page properties binds the properties flyout to this page; changing the header
        // then leaves an unsaved edit.
        messenger.Send(new OpenEditorSettingsFlyoutMessage(TorleLor.Editor.Enums.Flyout.EditorSettingsFlyoutMenuType.PageProperties, page));
        properties.PageHeader = "Roof terrace";
        // Switching to execution order raises the question; the scripted Yes writes the edited
        // header to the page before the flyout changes.
        messenger.Send(new OpenEditorSettingsFlyoutMessage(TorleLor.Editor.Enums.Flyout.EditorSettingsFlyoutMenuType.ExecutionOrder, page));

        Assert.Equal("Roof terrace", page.PageHeader);
        Assert.Same(executionOrder, flyout.CurrentFlyout);
        Assert.True(flyout.IsFlyoutOpen);
    }
}
