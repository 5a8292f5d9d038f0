/*
 * Drives the client's definitions screen end to end through ClientHarness. Each test starts a
 * harness, reaches the overview and seeds named definitions in the API's store. It then acts
 * through RemoteDefinitionsViewModel commands and checks both the view model's list and h.Store()
 * on the server side. Dialog answers are queued with h.Dialogs.Script before the command that asks
 * for them, and reported messages are read back from h.Messages.
 */
using SiMon_Common.Messages.Async;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using TorleLor.Client.Library.ViewModels;

namespace TorleLor.Tests.Client;

/// <summary>Jobs 11-14: list, delete, demo items and open on the "Definitions" screen.</summary>
[Collection("Client")]
public class DefinitionsTests
{
    [Fact]
    public async Task Definitions_ListsTheServersDefinitions_AndAddDemoItemsAddsFiveMore()
    {
        // await using disposes the harness when the test ends, whichever assertion fails first.
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        await h.SeedDefinitionsAsync("District heating", "Solar quarter");

        // Navigation makes the definitions view model the main view's active one; its list fills
        // asynchronously, hence the wait on HasDefinitions.
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.Definitions);

        var definitions = Assert.IsType<RemoteDefinitionsViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => definitions.HasDefinitions);
        // Order() sorts the names, so the assertion does not depend on the order the server
        // returns them in.
        Assert.Equal(["District heating", "Solar quarter"], definitions.Definitions.Select(x => x.Name).Order());

        await definitions.AddDemoItemsCommand.ExecuteAsync(null);

        // The expected names are the first five of DemoItemDataProvider's definitions; with the
        // two seeded ones that gives seven, checked on the server by Identifier and in the list by
        // Name.
        var demoNames = DemoItemDataProvider.SimulationDefinitions().Take(5).Select(x => x.Name).ToList();
        List<string> all = ["District heating", "Solar quarter", .. demoNames];
        Assert.Equal(all.Order(), h.Store().Definitions.Values.Select(x => x.Identifier).Order());
        Assert.Equal(all.Order(), definitions.Definitions.Select(x => x.Name).Order());
    }

    [Fact]
    public async Task Update_WithTheApiUnreachable_LeavesTheListEmptyAndReportsTheError()
    {
        await using var h = await ClientHarness.StartAsync();
        await h.AtOverviewAsync();
        await h.SeedDefinitionsAsync("District heating", "Solar quarter");
        var definitions = h.Get<RemoteDefinitionsViewModel>();
        // A first successful update fills the list with both seeded entries, so the empty list
        // later shows that the failed update cleared it, not that it was never filled.
        await definitions.UpdateCommand.ExecuteAsync(null);
        Assert.Equal(2, definitions.Definitions.Count);

        // With the API stopped the second update fails; the list must then be emptied rather than
        // left stale, and the error text must reach the messages.
        await h.StopApiAsync();
        await definitions.UpdateCommand.ExecuteAsync(null);

        Assert.Empty(definitions.Definitions);
        Assert.Contains("Error while fetching simulations", h.Messages);
    }

    [Fact]
    public async Task DeleteEntry_OnlyAfterYes_RemovesItOnTheServer_AndClearsTheActiveSimulationOnlyIfItWasThatOne()
    {
        await using var h = await ClientHarness.StartAsync();
        await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter", "Battery park");
        var definitions = h.Get<RemoteDefinitionsViewModel>();
        await definitions.UpdateCommand.ExecuteAsync(null);
        var userState = h.Get<IUserStateService>();
        // The first seeded definition is made active so the test can check that deleting a
        // different entry leaves the selection alone.
        userState.SelectActiveSimulation(seeded[0]);

        // Each Script call queues the answer for the next confirmation; answering No must leave
        // all three definitions on the server.
        h.Dialogs.Script(YesNoCancelDialogResult.No);
        await definitions.DeleteEntryCommand.ExecuteAsync(seeded[0]);
        Assert.Equal(3, h.Store().Definitions.Count);

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await definitions.DeleteEntryCommand.ExecuteAsync(seeded[1]);
        Assert.Equal(["Battery park", "District heating"], definitions.Definitions.Select(x => x.Name).Order());
        // Deleting Solar quarter (seeded[1]) kept the selection on District heating (seeded[0]).
        Assert.Equal(seeded[0].SimulationId, userState.SelectedSimulationId);

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await definitions.DeleteEntryCommand.ExecuteAsync(seeded[0]);

        // This time the active definition was deleted, so only Battery park remains and no
        // simulation is selected.
        Assert.Equal([seeded[2].SimulationId], h.Store().Definitions.Keys);
        Assert.Equal(["Battery park"], definitions.Definitions.Select(x => x.Name));
        Assert.False(userState.IsSimulationSelected);
    }

    [Fact]
    public async Task DeleteAllEntries_AfterYes_EmptiesServerAndList()
    {
        await using var h = await ClientHarness.StartAsync();
        await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter", "Battery park");
        // A configuration seeded for the first definition lets the test check that deleting all
        // also empties DefinitionConfigs on the server.
        h.SeedConfiguration(seeded[0].SimulationId, "Base", "Battery");
        var definitions = h.Get<RemoteDefinitionsViewModel>();
        await definitions.UpdateCommand.ExecuteAsync(null);
        // The third definition is made active, so delete-all must also clear that selection.
        h.Get<IUserStateService>().SelectActiveSimulation(seeded[2]);

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await definitions.DeleteAllEntriesCommand.ExecuteAsync(null);

        Assert.Empty(h.Store().Definitions);
        Assert.Empty(h.Store().DefinitionConfigs);
        Assert.Empty(definitions.Definitions);
        Assert.False(definitions.HasDefinitions);
        Assert.False(h.Get<IUserStateService>().IsSimulationSelected);
    }

    [Fact]
    public async Task LoadEntry_OpensTheDefinitionInTheEditor_AndAGoneOneReportsTheError()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await h.AtOverviewAsync();
        var seeded = await h.SeedDefinitionsAsync("District heating", "Solar quarter");
        var definitions = h.Get<RemoteDefinitionsViewModel>();

        // LoadEntry switches the main view to the editor; the editor's definition id is set
        // asynchronously, so the test waits for it.
        await definitions.LoadEntryCommand.ExecuteAsync(seeded[0]);

        var editor = Assert.IsType<EditorViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => editor.CurrentDefinitionID == seeded[0].SimulationId);
        Assert.Equal("District heating", editor.CurrentDefinitionIdentifier);

        // Removed on the server after the list was fetched.
        var store = h.Store();
        // The removal is made under store.Sync, the lock every store access in these tests takes.
        lock (store.Sync) store.Definitions.Remove(seeded[1].SimulationId);
        await definitions.LoadEntryCommand.ExecuteAsync(seeded[1]);
        // A failed load leaves the editor active, and the reported message ends with the missing
        // definition's id.
        Assert.Same(editor, main.ActiveViewModel);
        Assert.Contains(h.Messages, x => x.EndsWith(seeded[1].SimulationId.ToString()));
    }
}
