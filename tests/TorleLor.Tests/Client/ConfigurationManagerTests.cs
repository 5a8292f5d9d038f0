/*
 * Drives the configuration manager through the client harness against seeded definitions, then
 * checks both the manager's list and the configurations held in the harness store. Most tests
 * start from OpenManagerAsync, which seeds two definitions, selects the first and opens the
 * manager from the top menu. The last test and the unknown-definition test reach the manager from
 * an editor instead. A dialog answer is scripted on h.Dialogs before the command that asks for it.
 * Results are read from h.Messages, h.StoredConfigs and IUserStateService, so each test checks
 * both what the user sees and what was stored.
 */
using SiMon_Common.Messages.Async;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.Tests.Client;

/// <summary>Job 19: choose, copy, delete and create configurations of the selected simulation.</summary>
[Collection("Client")]
public class ConfigurationManagerTests
{
    /// <summary>
    /// The overview, two definitions (the first with configurations "Summer" and "Winter", the
    /// second with "Other"), the first one selected, and File > Open > Configuration.
    /// </summary>
    private static async Task<(ConfigurationManagerViewModel Manager, SimulationInfo Definition)> OpenManagerAsync(ClientHarness h)
    {
        var main = await h.AtOverviewAsync();
        // seeded[0] is the first definition, which gets Summer and Winter; seeded[1] gets only
        // Other.
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter");
        h.SeedConfiguration(seeded[0].SimulationId, "Summer", "Heat pump", "Layered storage");
        h.SeedConfiguration(seeded[0].SimulationId, "Winter", "Gas boiler");
        h.SeedConfiguration(seeded[1].SimulationId, "Other", "Battery");
        // Selecting the first definition decides which configurations the manager lists, so Other
        // from the second definition must not appear.
        h.Get<IUserStateService>().SelectActiveSimulation(seeded[0]);

        h.Get<MainTopMenuViewModel>().SwitchToConfigurationSelectionCommand.Execute(null);

        var manager = Assert.IsType<ConfigurationManagerViewModel>(main.ActiveViewModel);
        // The list loads asynchronously, so the helper waits for Summer and Winter (a count of 2)
        // instead of asserting right after the command.
        await ClientHarness.WaitUntil(() => manager.SimulationConfigurations.Count == 2);
        return (manager, seeded[0]);
    }

    /// <summary>
    /// Sorted so that assertions do not depend on the order in which the manager fills its list.
    /// </summary>
    private static string[] Identifiers(ConfigurationManagerViewModel manager) => manager.SimulationConfigurations.Select(x => x.Identifier).Order().ToArray();

    [Fact]
    public async Task Open_ListsTheSelectedSimulationsConfigurations_AndDetailsShowTheirModels()
    {
        await using var h = await ClientHarness.StartAsync();
        var (manager, definition) = await OpenManagerAsync(h);

        Assert.Same(definition, manager.CurrentDefinition);
        Assert.Equal(["Summer", "Winter"], Identifiers(manager));

        manager.ShowDetails = true;
        // Setting the selection loads Summer's models asynchronously; the wait for 2 matches its
        // Heat pump and Layered storage.
        manager.SelectedConfiguration = manager.SimulationConfigurations.Single(x => x.Identifier == "Summer");
        await ClientHarness.WaitUntil(() => manager.ModelConfigurations.Count == 2);
        Assert.True(manager.DetailsAreVisible);
        Assert.Equal(["Heat pump", "Layered storage"], manager.ModelConfigurations.Select(x => x.DisplayName).Order());
    }

    [Fact]
    public async Task Open_ForADefinitionTheClientDoesNotKnow_ReportsItAndGoesBack()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating");
        var definitions = h.Get<RemoteDefinitionsViewModel>();
        await definitions.LoadEntryCommand.ExecuteAsync(seeded[0]);
        var editor = Assert.IsType<EditorViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => editor.CurrentDefinitionID == seeded[0].SimulationId);
        // Deleted elsewhere while the editor is open.
        var store = h.Store();
        // Clearing the definitions under the store's lock and then refreshing the cache makes the
        // client forget the definition the open editor still points at.
        lock (store.Sync) store.Definitions.Clear();
        await h.Get<ISimulationResourceCacheService>().UpdateSimulationDefinitions();

        await editor.OpenConfigurationManagerCommand.ExecuteAsync(null);

        Assert.Contains("Failed to load definition", h.Messages);
        // The failed open leaves the editor as the active view rather than switching to the
        // manager.
        Assert.Same(editor, main.ActiveViewModel);
    }

    [Fact]
    public async Task CreateCopy_StoresACopyUnderTheNewName_UnlessTheNameIsTaken()
    {
        await using var h = await ClientHarness.StartAsync();
        var (manager, definition) = await OpenManagerAsync(h);
        var summer = manager.SimulationConfigurations.Single(x => x.Identifier == "Summer");

        // A name in use (in any case) is refused.
        h.Dialogs.Script("WINTER");
        await manager.CreateCopyCommand.ExecuteAsync(summer);
        Assert.Contains("A configuration with that name already exists", h.Messages);
        // Still 2 stored, so the refused copy wrote nothing.
        Assert.Equal(2, h.StoredConfigs(definition.SimulationId).Count);

        h.Dialogs.Script("Summer hot");
        await manager.CreateCopyCommand.ExecuteAsync(summer);

        var copy = Assert.Single(h.StoredConfigs(definition.SimulationId), x => x.Identifier == "Summer hot");
        // The copy gets its own ID and is not the default, yet it carries Summer's two models and
        // the same start and end dates.
        Assert.NotEqual(summer.SimulationConfigID, copy.SimulationConfigID);
        Assert.False(copy.IsDefault);
        Assert.Equal(["Heat pump", "Layered storage"], copy.Configurations.Select(x => x.ModelDisplayName).Order());
        Assert.Equal((summer.StartDate, summer.EndDate), (copy.StartDate, copy.EndDate));
        Assert.Equal(["Summer", "Summer hot", "Winter"], Identifiers(manager));
    }

    [Fact]
    public async Task DeleteConfiguration_AfterYes_RemovesIt_ButNotTheActiveOne()
    {
        await using var h = await ClientHarness.StartAsync();
        var (manager, definition) = await OpenManagerAsync(h);
        var summer = manager.SimulationConfigurations.Single(x => x.Identifier == "Summer");
        var winter = manager.SimulationConfigurations.Single(x => x.Identifier == "Winter");
        // Summer is made active so that deleting it is refused; the refusal message is asserted
        // without any scripted answer.
        h.Get<IUserStateService>().SelectActiveConfigurationForSimulation(definition, summer);

        await manager.DeleteConfigurationCommand.ExecuteAsync(summer);
        Assert.Contains("Cannot delete configuraton, because it is currently selected", h.Messages);

        h.Dialogs.Script(YesNoCancelDialogResult.No);
        await manager.DeleteConfigurationCommand.ExecuteAsync(winter);
        // Answering No leaves both configurations stored.
        Assert.Equal(2, h.StoredConfigs(definition.SimulationId).Count);

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await manager.DeleteConfigurationCommand.ExecuteAsync(winter);

        Assert.Equal(["Summer"], h.StoredConfigs(definition.SimulationId).Select(x => x.Identifier));
        Assert.Equal(["Summer"], Identifiers(manager));
    }

    [Fact]
    public async Task DeleteAllConfigurations_AfterYes_RemovesOnlyThoseOfTheSelectedSimulation()
    {
        await using var h = await ClientHarness.StartAsync();
        var (manager, definition) = await OpenManagerAsync(h);
        var userState = h.Get<IUserStateService>();
        // A configuration is made active first, so the test can check that deleting all of them
        // also clears the selection.
        userState.SelectActiveConfigurationForSimulation(definition, manager.SimulationConfigurations[0]);

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await manager.DeleteAllConfigurationsCommand.ExecuteAsync(null);

        Assert.Empty(h.StoredConfigs(definition.SimulationId));
        // DefinitionConfigs spans every definition, so only the second definition's Other may
        // survive.
        Assert.Equal(["Other"], h.Store().DefinitionConfigs.Values.Select(x => x.Identifier));
        Assert.Empty(manager.SimulationConfigurations);
        Assert.False(userState.IsConfigurationSelected);
    }

    [Fact]
    public async Task CreateNewEmptyConfiguration_StoresItAndMakesItActive_UnlessTheNameIsTaken()
    {
        await using var h = await ClientHarness.StartAsync();
        var (manager, definition) = await OpenManagerAsync(h);

        // "summer" clashes with the existing "Summer" despite the different case, so nothing is
        // added and the count stays 2.
        h.Dialogs.Script("summer");
        await manager.CreateNewEmptyConfigurationCommand.ExecuteAsync(null);
        Assert.Equal(2, h.StoredConfigs(definition.SimulationId).Count);

        h.Dialogs.Script("Spring");
        await manager.CreateNewEmptyConfigurationCommand.ExecuteAsync(null);

        var spring = Assert.Single(h.StoredConfigs(definition.SimulationId), x => x.Identifier == "Spring");
        Assert.Empty(spring.Configurations);
        var userState = h.Get<IUserStateService>();
        // The new empty configuration becomes the active one in user state.
        Assert.Equal(spring.SimulationConfigID, userState.ConfigurationId);
        Assert.Equal(["Spring", "Summer", "Winter"], Identifiers(manager));
    }

    [Fact]
    public async Task DeleteAllConfigurations_FromTheEditorOfAnotherDefinition_RemovesOnlyThatDefinitionsConfigurations()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter");
        h.SeedConfiguration(seeded[0].SimulationId, "Summer", "Heat pump");
        h.SeedConfiguration(seeded[1].SimulationId, "Other", "Battery");
        // The active simulation stays the first definition while the editor opens the second, so
        // the manager must follow the editor's definition and not the user state.
        h.Get<IUserStateService>().SelectActiveSimulation(seeded[0]);
        await h.Get<RemoteDefinitionsViewModel>().LoadEntryCommand.ExecuteAsync(seeded[1]);
        var editor = Assert.IsType<EditorViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => editor.CurrentDefinitionID == seeded[1].SimulationId);

        await editor.OpenConfigurationManagerCommand.ExecuteAsync(null);
        var manager = Assert.IsType<ConfigurationManagerViewModel>(main.ActiveViewModel);
        // Only Other belongs to the second definition, hence a count of 1.
        await ClientHarness.WaitUntil(() => manager.SimulationConfigurations.Count == 1);
        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await manager.DeleteAllConfigurationsCommand.ExecuteAsync(null);

        Assert.Empty(h.StoredConfigs(seeded[1].SimulationId));
        Assert.Equal(["Summer"], h.StoredConfigs(seeded[0].SimulationId).Select(x => x.Identifier));
        Assert.Empty(manager.SimulationConfigurations);
    }
}
