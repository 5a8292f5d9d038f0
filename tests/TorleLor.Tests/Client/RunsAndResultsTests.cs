/*
 * Drives the client's view models end to end against a running API. The BatterySimulation helper
 * creates a definition, stores one battery configuration "winter" for it and selects both in the
 * user state. Each test then opens screens through navigation commands and checks what the view
 * models, the collected messages and the API's ApiStore hold. Runs are started from the
 * configuration screen or straight through the API, followed on the status screen, listed and
 * deleted on the results screen, opened as one result with diagrams and an Excel export, or
 * compared as a ranged group. Tests that reach the status screen stop its refresh timer in a
 * finally block, so it is stopped even when an assert fails.
 */
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Messages;
using TorleLor.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using SiMon_Common.Models;

namespace TorleLor.Tests.Client;

/// <summary>
/// A definition holding one battery ("Battery1") with a stored configuration, selected in the user
/// state as the program holds it after choosing a simulation and its configuration.
/// </summary>
internal static class BatterySimulation
{
    /// <summary>
    /// The fixed start of every time frame here; To lies two hours later, which is why a finished
    /// run reports "Simulated 120 minutes".
    /// </summary>
    public static readonly DateTime From = new(2024, 1, 1);
    public static readonly DateTime To = From.AddHours(2);

    /// <summary>Resolves the main view model (first screen: overview) and waits for its start-up fetch.</summary>
    public static async Task<MainViewModel> OpenMain(ClientHarness h)
    {
        // The main view model starts on the StartUpViewModel; waiting for WasUpdatedBefore keeps
        // the start-up fetch from overlapping the API calls that follow.
        var main = h.Get<MainViewModel>();
        var start = Assert.IsType<StartUpViewModel>(main.ActiveViewModel);
        await ClientHarness.WaitUntil(() => start.WasUpdatedBefore);
        return main;
    }

    /// <summary>
    /// Order matters: the model cache is refreshed before ModelId looks up "Battery", and the
    /// definition cache is refreshed after the upsert so the new id can be indexed. The stored
    /// battery is renamed to "Battery1" / "Home battery", the names the result tests assert.
    /// </summary>
    public static async Task<SimulationInfo> CreateAndSelect(ClientHarness h, string name, ICollection<EditorPageDto>? pages = null)
    {
        var api = h.Get<ISimulationApiService>();
        // AsT0 takes the success case of the create result, so the test fails here if the API
        // answered with anything else.
        var id = (await api.SimulationDefinitions.Create(new SimulationDefinitionForCreationDTO(name, "", From, To))).AsT0.Value.ID;
        if (pages is not null)
            await api.SimulationDefinitions.Update(new SimulationDefinitionForUpdateDTO(id, name, "", pages));
        var cache = h.Get<ISimulationResourceCacheService>();
        await cache.UpdateModels();
        // ModelId reads the model cache, so this depends on UpdateModels having run just before.
        var model = (await api.Resources.GetFullConfigurationForModel(ModelId(h).ToString())).AsT0.Value;
        await api.DefinitionConfigs.UpsertDefinitionConfiguration(new SimulationConfigurationDto(id, Guid.Empty, "winter",
            [model with { ModelIdentifier = "Battery1", ModelDisplayName = "Home battery" }], null, From, To, true));
        await cache.UpdateSimulationDefinitions();

        // Indexing by the new id only works because UpdateSimulationDefinitions ran after the
        // create.
        var simulation = cache.SimulationDefinitions[id];
        // Assert.Single holds because "winter" is the only configuration upserted for this
        // definition.
        var configuration = Assert.Single(await h.Get<IDefinitionConfigurationService>().GetConfigurations(id));
        var state = h.Get<IUserStateService>();
        // The simulation is selected first, then its configuration; the configuration screen and
        // BuildDefinitionConfiguration read both from the user state.
        state.SelectActiveSimulation(simulation);
        state.SelectActiveConfigurationForSimulation(simulation, configuration);
        return simulation;
    }

    /// <summary>
    /// Single fails the test if the model cache holds no model named "Battery" or more than one.
    /// </summary>
    public static Guid ModelId(ClientHarness h) =>
        h.Get<ISimulationResourceCacheService>().SimulationModels.Values.Single(x => x.Name == "Battery").SimulationModelId;

    /// <summary>Opens the configuration screen from the side menu and sets what the user edits there.</summary>
    public static async Task<SimulationConfigurationViewModel> Configure(ClientHarness h, double capacity, (double From, double To, double Step)? rangedInitialCharge = null)
    {
        // Navigation happens through the side menu command; h.Get returns the same view model
        // instance the main view model then shows, so the test edits the screen that is displayed.
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationConfiguration);
        var configuration = h.Get<SimulationConfigurationViewModel>();
        // One model configuration is expected, the single battery stored by CreateAndSelect.
        await ClientHarness.WaitUntil(() => configuration.ModelConfigurations.Count == 1);
        var parameters = configuration.ModelConfigurations[0].ConfigurationParameter;
        // TrySetValue reports whether the value was accepted; asserting it makes a rejected
        // capacity fail here instead of in a later run.
        Assert.True(parameters.Single(x => x.Name == "Capacity").TrySetValue(capacity));
        if (rangedInitialCharge is { } range)
        {
            var initialCharge = (RangeConfigurationParameter)parameters.Single(x => x.Name == "InitialChargeLevel");
            // UseRanged is set before the end and step values are given. With (2, 6, 2) the range
            // yields the values 2, 4 and 6, one run each.
            initialCharge.UseRanged = true;
            initialCharge.TrySetValue(range.From);
            initialCharge.TrySetEndValue(range.To);
            initialCharge.TrySetStepValue(range.Step);
        }
        return configuration;
    }

    /// <summary>Stops the status screen's refresh timer, as leaving the screen does.</summary>
    public static void LeaveStatusScreen(ClientHarness h) => h.Get<SimulationStatusViewModel>().OnAwayNavigation();
}

/// <summary>
/// Tests in the "Client" collection run one after another, not in parallel with each other.
/// </summary>
[Collection("Client")]
public class RunsAndResultsTests
{
    [Fact]
    public async Task StartFromConfiguration_ShowsEachRunFinishedInTheStatusList_ABadTimeFrameStaysOnTheScreen()
    {
        // The harness is disposed asynchronously when the test ends, after the finally block has
        // stopped the status timer.
        await using var h = await ClientHarness.StartAsync();
        try
        {
            var main = await BatterySimulation.OpenMain(h);
            var simulation = await BatterySimulation.CreateAndSelect(h, "House");
            var configuration = await BatterySimulation.Configure(h, capacity: 10);

            // The end before the start: the API refuses, the error is shown and the screen stays.
            configuration.SimulationEndTime = BatterySimulation.From.AddHours(-1);
            // The start is refused, so the main view model still shows the configuration screen.
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            Assert.Same(configuration, main.ActiveViewModel);
            Assert.Contains(h.Messages, x => x.StartsWith("Error when starting simulation: 'House'") && x.Contains("is not after the start time"));

            // Restoring a valid end time makes the next start succeed and switch to the status
            // screen.
            configuration.SimulationEndTime = BatterySimulation.To;
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            var status = Assert.IsType<SimulationStatusViewModel>(main.ActiveViewModel);
            // The status screen is reached without a back entry in the navigation history.
            Assert.False(main.CanNavigateBack);
            await ClientHarness.WaitUntil(() => status.CurrentRunners.Count == 1);
            var first = status.CurrentRunners[0];

            // Back to the same configuration instance; starting again adds a second runner to the
            // same status list.
            h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationConfiguration);
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            await ClientHarness.WaitUntil(() => status.CurrentRunners.Count == 2);

            // Runners are merged by id: the known entry is kept and updated.
            var store = h.Api!.Services.GetRequiredService<ApiStore>();
            // The status list keeps the order of the runs in the store, oldest first.
            Assert.Equal(store.Runs.Select(x => x.RunnerId), status.CurrentRunners.Select(x => x.RunnerId));
            // The first runner object is the same instance after the merge, not a replacement.
            Assert.Same(first, status.CurrentRunners[0]);
            Assert.All(status.CurrentRunners, x =>
            {
                Assert.Equal(SimulationStatus.Finished, x.Status);
                Assert.Equal("Simulated 120 minutes", x.Message);
                Assert.Equal("House", x.SimulationInfo?.Name);
            });
            Assert.True(status.HasAnyRunners);
            // Both runs have finished, so runners exist but none is active.
            Assert.False(status.HasActiveRunners);

            // The stand-in's runs end within their start; one reported as running again is seen on the next refresh.
            lock (store.Sync) store.Runs[0].Status = SimulationStatus.Started;
            await ClientHarness.WaitUntil(() => status.HasActiveRunners);
            Assert.False(first.HasStopped);

            var second = status.CurrentRunners[1];
            // The detail pane is looked up by runner id and picks the entry already in the list.
            await status.ShowDetailPaneCommand.ExecuteAsync(second.RunnerId);
            Assert.Same(second, status.DetailRunner);

            // A finished run opens its result.
            await status.ShowResultsCommand.ExecuteAsync(second);
            var result = Assert.IsType<SimulationResultViewModel>(main.ActiveViewModel);
            Assert.Equal(second.RunnerId, result.Result?.RunnerId);
            Assert.Equal(simulation.SimulationId, result.Result?.SimulationId);
        }
        finally
        {
            // Stopping the refresh timer here runs whether or not an assert above failed.
            BatterySimulation.LeaveStatusScreen(h);
        }
    }

    [Fact]
    public async Task ResultsList_NewestFirst_AddsNewRuns_DeletesSelectedAndAll()
    {
        await using var h = await ClientHarness.StartAsync();
        var main = await BatterySimulation.OpenMain(h);
        var simulation = await BatterySimulation.CreateAndSelect(h, "House");
        var api = h.Get<ISimulationApiService>();
        // BuildDefinitionConfiguration reads the configuration selected in CreateAndSelect, so it
        // is not null here.
        var arguments = new SimulationArgumentsDto(BatterySimulation.From, BatterySimulation.To, h.Get<IUserStateService>().BuildDefinitionConfiguration()!);
        var store = h.Api!.Services.GetRequiredService<ApiStore>();
        // Starts a run through the API and returns the id of the last run in the store, the one
        // just added.
        async Task<Guid> Run()
        {
            Assert.True((await api.Controls.StartSimulation(simulation.SimulationId, arguments)).IsT0);
            return store.Runs[^1].RunnerId;
        }
        // The list holds the ids in start order, oldest first.
        var runners = new List<Guid> { await Run(), await Run(), await Run() };

        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationResults);
        var results = h.Get<SimulationResultsViewModel>();
        // Waiting for both flags makes sure the first fetch has finished before the list is read.
        await ClientHarness.WaitUntil(() => results.HasUpdatedBefore && !results.CurrentlyUpdating);
        // The results list is newest first, the reverse of the start order.
        Assert.Equal(runners.AsEnumerable().Reverse(), results.LatestResults.Select(x => x.RunnerId));
        Assert.All(results.LatestResults, x => Assert.Equal("House", x.SimulationInfo?.Name));

        // Two new runs since the last update go on top, the newest first.
        runners.Add(await Run());
        runners.Add(await Run());
        // Two runs started since the last fetch, so the update reports "2 new items" and puts them
        // on top.
        await results.UpdateCurrentStatusCommand.ExecuteAsync(null);
        Assert.Equal(runners.AsEnumerable().Reverse(), results.LatestResults.Select(x => x.RunnerId));
        Assert.Contains("Updated results, 2 new items", h.Messages);

        // Nothing selected: nothing is deleted.
        await results.RemoveSelectedItemsCommand.ExecuteAsync(null);
        Assert.Contains("No selected items to delete", h.Messages);
        Assert.Equal(5, results.LatestResults.Count);

        // The list is newest first, [r4, r3, r2, r1, r0], so indices 1 and 3 select r3 and r1;
        // removing them leaves r4, r2, r0.
        results.SelectedItems = [results.LatestResults[1], results.LatestResults[3]];
        await results.RemoveSelectedItemsCommand.ExecuteAsync(null);
        Assert.Equal([runners[4], runners[2], runners[0]], results.LatestResults.Select(x => x.RunnerId));
        Assert.Contains("2 results deleted", h.Messages);
        // The store keeps start order, so the remaining runs read r0, r2, r4.
        Assert.Equal([runners[0], runners[2], runners[4]], store.Runs.Select(x => x.RunnerId));

        // After the deletion, index 1 is runners[2].
        await results.ShowResultsCommand.ExecuteAsync(results.LatestResults[1]);
        var result = Assert.IsType<SimulationResultViewModel>(main.ActiveViewModel);
        Assert.Equal(runners[2], result.Result?.RunnerId);

        // Removing all items empties both the list and the API's runs.
        await results.RemoveAllItemsCommand.ExecuteAsync(null);
        Assert.Empty(results.LatestResults);
        Assert.Empty(store.Runs);
    }

    [Fact]
    public async Task OneResult_DiagramsOfNumericProperties_ExportToExcel_ReopenedFromCache()
    {
        await using var h = await ClientHarness.StartAsync();
        try
        {
            var main = await BatterySimulation.OpenMain(h);
            await BatterySimulation.CreateAndSelect(h, "House");
            var configuration = await BatterySimulation.Configure(h, capacity: 10);
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            var status = Assert.IsType<SimulationStatusViewModel>(main.ActiveViewModel);
            await ClientHarness.WaitUntil(() => status.CurrentRunners.Count == 1);
            var run = status.CurrentRunners[0];

            await status.ShowResultsCommand.ExecuteAsync(run);
            var result = Assert.IsType<SimulationResultViewModel>(main.ActiveViewModel);
            // Export before anything is loaded writes nothing.
            var early = Path.Combine(h.TempFolder, "early.xlsx");
            await result.ExportResultContainerToExcel(early);
            Assert.False(File.Exists(early));
            // The result screen announces the end of its fetch with this message; the asserts
            // below need the loaded container.
            await ClientHarness.WaitUntil(() => h.Messages.Contains("Successfully fetched data"));

            // The container holds one asset, the battery stored under the display name "Home
            // battery".
            var asset = Assert.Single(result.CurrentContainer!.Assets);
            Assert.Equal("Home battery", asset.DisplayName);
            // Sorted by description: surplus, charge level and the two flags.
            Assert.Equal(["Surplus", "ChargeLevel", "CanDischarge", "CanCharge"], asset.Properties.Select(x => x.PropertyName));
            // The screen also loads the configuration the run used, "winter".
            Assert.Equal("winter", result.SimulationConfiguration?.Identifier);

            // Flags give no plot data; the numeric properties one line each, one point per 15 minutes.
            result.AddAllModelsIntoDiagramsCommand.Execute(null);
            var diagram = Assert.Single(result.DiagramsData);
            Assert.Equal(("Battery1", "Home battery"), (diagram.Name, diagram.Description));
            Assert.Equal(["Amount beyond the battery's limit, as returned by the charge or discharge step", "Charge level"], diagram.Lines.Select(x => x.Name));
            // Eight x values, From plus 0 to 105 minutes in 15-minute steps, stored as OLE
            // automation dates.
            Assert.Equal(Enumerable.Range(0, 8).Select(x => BatterySimulation.From.AddMinutes(15 * x).ToOADate()), diagram.Lines[1].Xs);
            // A flag property yields no plot data and is reported by its description instead of
            // drawn.
            Assert.Contains("No data for property: The battery is not full", h.Messages);

            // Properties[1] is ChargeLevel by the sorted order above; a single-property diagram is
            // named by the property name.
            result.AddDiagramWithPropertyCommand.Execute(asset.Properties[1]);
            Assert.Equal(2, result.DiagramsData.Count);
            Assert.Equal("ChargeLevel", result.DiagramsData[1].Name);
            // Removing the first diagram leaves only the ChargeLevel one.
            result.RemoveDiagramCommand.Execute(result.DiagramsData[0]);
            Assert.Equal("ChargeLevel", Assert.Single(result.DiagramsData).Name);

            var file = Path.Combine(h.TempFolder, "result.xlsx");
            await result.ExportResultContainerToExcel(file);
            // The using block disposes the workbook before the next export writes to the same
            // folder.
            using (var workbook = new XLWorkbook(file))
            {
                var sheet = workbook.Worksheet("Asset Monitoring Data");
                // The metadata block at the top holds the configuration identifier twice, then
                // start and end as text.
                Assert.Equal("winter", sheet.Cell("B1").GetString());
                Assert.Equal("winter", sheet.Cell("B2").GetString());
                Assert.Equal("2024-01-01 00:00:00", sheet.Cell("B3").GetString());
                Assert.Equal("2024-01-01 02:00:00", sheet.Cell("B4").GetString());
                Assert.Equal("Longitude", sheet.Cell("A5").GetString());
                // The asset block starts below the metadata; the charge level is the second property (columns D and E).
                Assert.Equal("Home battery", sheet.Cell("B8").GetString());
                Assert.Equal("ChargeLevel", sheet.Cell("E10").GetString());
                Assert.Equal("kWh", sheet.Cell("E12").GetString());
                // Rows 16 to 22 hold the seven timestamps from 00:15 to 01:45 in 15-minute steps;
                // the empty row 23 shows no further row was written.
                Assert.Equal("2024-01-01 00:15:00", sheet.Cell("D16").GetString());
                // The charge level at the first written time is 0.
                Assert.Equal(0d, sheet.Cell("E16").GetDouble());
                Assert.Equal("2024-01-01 01:45:00", sheet.Cell("D22").GetString());
                Assert.True(sheet.Cell("D23").IsEmpty());
            }
            Assert.Contains("Done exporting to Excel", h.Messages);

            // A path taken by a folder: the failure is reported.
            await result.ExportResultContainerToExcel(Directory.CreateDirectory(Path.Combine(h.TempFolder, "taken.xlsx")).FullName);
            Assert.Contains(h.Messages, x => x.StartsWith("Failed exporting at"));

            // Reopened after the run is gone from the API: served from the client's result cache.
            await h.Get<ISimulationApiService>().Results.DeleteAll();
            // The navigation message is sent directly through the messenger, with a navigation
            // parameter for the same result.
            h.Messenger.Send(new SwitchViewMessage(typeof(SimulationResultViewModel), new SimulationResultNavigationParameter(result.Result!), false));
            var again = Assert.IsType<SimulationResultViewModel>(main.ActiveViewModel);
            // A new view model instance is shown, yet it holds the very same container object, so
            // it came from the client's result cache.
            Assert.NotSame(result, again);
            await ClientHarness.WaitUntil(() => again.CurrentContainer is not null);
            Assert.Same(result.CurrentContainer, again.CurrentContainer);
        }
        finally
        {
            BatterySimulation.LeaveStatusScreen(h);
        }
    }

    [Fact]
    public async Task RangedStart_RunsOncePerValue_GroupComparesTheLastValues_SortsAndFlags()
    {
        await using var h = await ClientHarness.StartAsync();
        try
        {
            var main = await BatterySimulation.OpenMain(h);
            await BatterySimulation.CreateAndSelect(h, "House");
            // Capacity 10 with the initial charge ranged from 2 to 6 in steps of 2: three runs,
            // for 2, 4 and 6.
            var configuration = await BatterySimulation.Configure(h, capacity: 10, rangedInitialCharge: (2, 6, 2));
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            var status = Assert.IsType<SimulationStatusViewModel>(main.ActiveViewModel);
            await ClientHarness.WaitUntil(() => status.CurrentRunners.Count == 3);
            // All runs of one ranged start share a single group id.
            Assert.Single(status.CurrentRunners.Select(x => x.GroupId).Distinct());

            h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationResults);
            var results = h.Get<SimulationResultsViewModel>();
            await ClientHarness.WaitUntil(() => results.LatestResults.Count == 3);

            // An empty group id goes nowhere.
            await results.MoveToGroupResultViewCommand.ExecuteAsync(Guid.Empty);
            Assert.Same(results, main.ActiveViewModel);

            // Any run's group id works, since all three share it.
            await results.MoveToGroupResultViewCommand.ExecuteAsync(results.LatestResults[0].GroupId);
            var calculation = Assert.IsType<SimulationResultsCalculationViewModel>(main.ActiveViewModel);
            // One asset and one display value per run, three in all, must be loaded before the
            // checks below.
            await ClientHarness.WaitUntil(() => calculation.AvailableAssets.Count == 1 && calculation.DisplayValues.Count == 3);
            var asset = calculation.AvailableAssets[0];
            Assert.Equal("Battery1", asset.AssetName);
            // Each display value has one input with one asset property, the ranged initial charge
            // level.
            var inputs = calculation.DisplayValues.Select(x => Assert.Single(Assert.Single(x.Inputs).AssetProperties)).ToList();
            Assert.All(inputs, x => Assert.Equal("InitialChargeLevel", x.PropertyName));
            // Order() is applied because the display values come in no fixed order here.
            Assert.Equal([2d, 4d, 6d], inputs.Select(x => x.Value).Order());

            // Without charging power the charge level stays at its initial value.
            await calculation.UpdatePropertySelectionCommand.ExecuteAsync(asset.AssetProperties.Single(x => x.PropertyName == "ChargeLevel"));
            Assert.All(calculation.DisplayValues, x => Assert.Equal(Assert.Single(x.Inputs[0].AssetProperties).Value, x.Value));

            // Maximum sorting is descending and minimum sorting ascending, so the values read 6,
            // 4, 2 and then 2, 4, 6.
            await calculation.SortValuesMaximumCommand.ExecuteAsync(null);
            Assert.Equal([6d, 4d, 2d], calculation.DisplayValues.Select(x => x.Value));
            await calculation.SortValuesMinimumCommand.ExecuteAsync(null);
            Assert.Equal([2d, 4d, 6d], calculation.DisplayValues.Select(x => x.Value));

            // Each filter is applied by its command after setting active flag and threshold. The
            // comparisons are strict: with the order 2, 4, 6, only 6 is flagged greater than 4 and
            // only 2 less than 4; 4 is in neither.
            calculation.FilterGreaterThanActive = true;
            calculation.FilterGreaterThanValue = 4;
            await calculation.FilterGreaterThanCommand.ExecuteAsync(null);
            calculation.FilterLessThanActive = true;
            calculation.FilterLessThanValue = 4;
            await calculation.FilterLessThanCommand.ExecuteAsync(null);
            Assert.Equal([false, false, true], calculation.DisplayValues.Select(x => x.GreaterThanFiltered));
            Assert.Equal([true, false, false], calculation.DisplayValues.Select(x => x.LessThanFiltered));
            // Running the command with the filter turned off clears every greater-than flag.
            calculation.FilterGreaterThanActive = false;
            await calculation.FilterGreaterThanCommand.ExecuteAsync(null);
            Assert.All(calculation.DisplayValues, x => Assert.False(x.GreaterThanFiltered));
        }
        finally
        {
            BatterySimulation.LeaveStatusScreen(h);
        }
    }

    [Fact]
    public void StatusEntry_StartedRunWithoutCurrentTime_HasNoProgressYet()
    {
        var from = BatterySimulation.From;
        // A started run with a timeframe but no current simulation time has progress 0.
        var entry = new SimulationStatusEntry
        {
            Status = SimulationStatus.Started,
            SimulationTimeframe = new TimeFrame(from, from.AddDays(1)),
        };
        Assert.Equal(0, entry.CurrentSimulationProgress);

        // Six hours into a 24-hour timeframe gives 6 / 24 = 0.25, compared to six decimal places.
        entry.CurrentSimulationTime = from.AddHours(6);
        Assert.Equal(0.25, entry.CurrentSimulationProgress, 6);
    }
}
