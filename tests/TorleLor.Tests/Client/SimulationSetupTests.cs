/*
 * Runs the simulation-setup screens through their view models against the API that ClientHarness
 * starts, then checks both what ApiStore holds and what the client shows. Each test starts its own
 * harness and waits at the overview with AtOverviewAsync, so the start-up fetch has finished. It
 * then seeds definitions, configurations or pages, runs one command, and asserts on ApiStore, on
 * the messages the harness records and on MainViewModel.ActiveViewModel. The Client collection
 * attribute puts these classes in one xUnit collection, so xUnit does not run them in parallel
 * with each other.
 */
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Shared.DTO;

namespace TorleLor.Tests.Client;

/// <summary>Jobs 16-18: create a simulation, select and open it, copy it.</summary>
[Collection("Client")]
public class SimulationSetupTests
{
    [Fact]
    public async Task CreateSimulation_StoresItOnTheServer_ThenShowsItSelectedInTheSelection()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        // A second definition is seeded first, so the later name check proves the new definition
        // is added to the list rather than replacing it.
        await h.SeedDefinitionsAsync("District heating");
        var create = h.Get<CreateSimulationViewModel>();
        create.SimulationName = "Solar quarter";
        create.SimulationDescription = "Roof modules and a battery";
        create.SimulationStartDate = new DateTime(2024, 3, 1);
        create.SimulationEndDate = new DateTime(2024, 3, 31);

        // The command takes no parameter; everything it needs comes from the four properties set
        // above.
        await create.CreateSimulationCommand.ExecuteAsync(null);

        // The typed name is stored as the Identifier, and Single also fails if the command stored
        // the definition twice.
        var stored = Assert.Single(h.Store().Definitions.Values, x => x.Identifier == "Solar quarter");
        Assert.Equal(("Roof modules and a battery", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31)),
            (stored.Description, stored.StartDate, stored.EndDate));
        Assert.Contains("Simulation has been created", h.Messages);
        var select = Assert.IsType<SelectSimulationViewModel>(main.ActiveViewModel);
        // The selection arrives after the switch to the selection screen, so the test polls for it
        // instead of reading it at once.
        await ClientHarness.WaitUntil(() => select.SelectedDefinition?.SimulationId == stored.Id);
        // Order() sorts the names, so the check does not depend on the order in which the cache
        // lists definitions.
        Assert.Equal(["District heating", "Solar quarter"], select.Definitions.Select(x => x.Name).Order());
        Assert.Equal(stored.Id, h.Get<IUserStateService>().SelectedSimulationId);
    }

    /// <summary>
    /// A name of only a space counts as missing, just like an empty description, and each case has
    /// its own warning text.
    /// </summary>
    [Theory]
    [InlineData(" ", "Roof modules", "Please enter a simulation name first")]
    [InlineData("Solar quarter", "", "Please enter a simulation description first")]
    public async Task CreateSimulation_WithoutNameOrDescription_WarnsAndCreatesNothing(string name, string description, string warning)
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var create = h.Get<CreateSimulationViewModel>();
        create.SimulationName = name;
        create.SimulationDescription = description;

        await create.CreateSimulationCommand.ExecuteAsync(null);

        Assert.Contains(warning, h.Messages);
        // Nothing reaches the API, and the overview stays active, so a failed create also does not
        // navigate.
        Assert.Empty(h.Store().Definitions);
        Assert.IsType<StartUpViewModel>(main.ActiveViewModel);
    }

    /// <summary>
    /// With exactly one configuration, the definition opens straight in the editor, and that
    /// configuration becomes the active one.
    /// </summary>
    [Fact]
    public async Task SelectAndLoad_WithOneConfiguration_OpensTheEditorWithIt()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter");
        // The configuration belongs to the second definition, so loading must pick it by
        // definition and not take the first one stored.
        var config = h.SeedConfiguration(seeded[1].SimulationId, "Summer", "Photovoltaic", "Battery");
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationSelection);
        var select = Assert.IsType<SelectSimulationViewModel>(main.ActiveViewModel);
        Assert.Equal(2, select.Definitions.Count);

        await select.SelectAndLoadSimulationCommand.ExecuteAsync(select.Definitions.Single(x => x.Name == "Solar quarter"));

        var editor = Assert.IsType<EditorViewModel>(main.ActiveViewModel);
        // The editor fills in its definition asynchronously, so the test waits before reading the
        // user state.
        await ClientHarness.WaitUntil(() => editor.CurrentDefinitionID == seeded[1].SimulationId);
        var userState = h.Get<IUserStateService>();
        Assert.Equal(config.SimulationConfigID, userState.ConfigurationId);
        // SeedConfiguration uses each model name as its display name, so the loaded configuration
        // must list both seeded models.
        Assert.Equal(["Battery", "Photovoltaic"], userState.ConfigurationStorage!.ModelConfigurations.Select(x => x.DisplayName).Order());
    }

    /// <summary>
    /// With two configurations, loading first opens ConfigurationManagerViewModel; the editor opens
    /// only after one is made active.
    /// </summary>
    [Fact]
    public async Task SelectAndLoad_WithSeveralConfigurations_LetsTheUserChooseFirst_ThenOpensTheEditor()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating");
        h.SeedConfiguration(seeded[0].SimulationId, "Winter", "Gas boiler");
        var summer = h.SeedConfiguration(seeded[0].SimulationId, "Summer", "Heat pump");
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationSelection);
        var select = Assert.IsType<SelectSimulationViewModel>(main.ActiveViewModel);

        await select.SelectAndLoadSimulationCommand.ExecuteAsync(select.Definitions.Single());

        var manager = Assert.IsType<ConfigurationManagerViewModel>(main.ActiveViewModel);
        // The manager loads its definition after it becomes active, and its list is only complete
        // once CurrentDefinition is set.
        await ClientHarness.WaitUntil(() => manager.CurrentDefinition != null);
        Assert.Equal(["Summer", "Winter"], manager.SimulationConfigurations.Select(x => x.Identifier).Order());

        await manager.SetActiveConfigurationCommand.ExecuteAsync(manager.SimulationConfigurations.Single(x => x.Identifier == "Summer"));

        // Back on the selection, loading resumes with the chosen configuration.
        await ClientHarness.WaitUntil(() => main.ActiveViewModel is EditorViewModel);
        Assert.Contains("Active configuration has been set to: Summer", h.Messages);
        // The Summer configuration, not the Winter one seeded first, must end up as the active
        // configuration.
        Assert.Equal(summer.SimulationConfigID, h.Get<IUserStateService>().ConfigurationId);
    }

    /// <summary>
    /// Copying asks for a name in a dialog that the harness scripts. A null answer creates nothing,
    /// and a name creates a copy that keeps the description, the dates and the pages that have
    /// items.
    /// </summary>
    [Fact]
    public async Task CopySimulation_CreatesANamedCopyWithItsPagesUnderNewIds_UnlessTheNameIsCancelled()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating");
        var store = h.Store();
        // EditorItemCacheDTOHelper.Empty gives the page an item cache, while the second page gets
        // null items and is expected to be left out of the copy.
        var boilerRoom = new EditorPageDto(Guid.NewGuid(), "Boiler room", "Gas boiler and tank", EditorItemCacheDTOHelper.Empty);
        lock (store.Sync)
            store.Definitions[seeded[0].SimulationId].Pages = [boilerRoom, new EditorPageDto(Guid.NewGuid(), "Without items", "", null!)];
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationSelection);
        var select = Assert.IsType<SelectSimulationViewModel>(main.ActiveViewModel);

        // Cancelling the name creates nothing.
        h.Dialogs.Script([null]);
        await select.CopySimulationCommand.ExecuteAsync(select.Definitions.Single());
        Assert.Single(store.Definitions);

        h.Dialogs.Script("District heating 2");
        await select.CopySimulationCommand.ExecuteAsync(select.Definitions.Single());

        var copy = Assert.Single(store.Definitions.Values, x => x.Identifier == "District heating 2");
        Assert.Equal("District heating description", copy.Description);
        // SeedDefinitionsAsync set these dates and the description, so the copy is checked against
        // those values.
        Assert.Equal((DateTime.Today.AddMonths(-1), DateTime.Today), (copy.StartDate, copy.EndDate));
        var page = Assert.Single(copy.Pages);
        Assert.Equal(("Boiler room", "Gas boiler and tank"), (page.Header, page.Description));
        // The copied page keeps its header and description but gets a new ID.
        Assert.NotEqual(boilerRoom.ID, page.ID);
        Assert.Contains("Successfully copied definition", h.Messages);
        Assert.Equal(["District heating", "District heating 2"], select.Definitions.Select(x => x.Name).Order());
    }
}
