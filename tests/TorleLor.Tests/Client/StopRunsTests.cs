/*
 * Starts two long battery runs on an API set to run them in the background, stops one, then the
 * rest through SimulationStatusViewModel, and checks the run records in ApiStore.
 * BatterySimulation helpers open the main screen, create and select a definition, and configure
 * it. The finally block calls LeaveStatusScreen even when an assertion fails.
 */
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.Enums;

namespace TorleLor.Tests.Client;

[Collection("Client")]
public class StopRunsTests
{
    [Fact]
    public async Task CancelOneRun_ThenAllStillRunning_EachStopsCancelledOnTheApi_AnUnknownRunnerGivesAnError()
    {
        // Runs go on after their start, so they can be stopped.
        await using var h = await ClientHarness.StartAsync(apiSubNr: null, "--ApiStandIn:RunInBackground=true");
        try
        {
            var main = await BatterySimulation.OpenMain(h);
            await BatterySimulation.CreateAndSelect(h, "House");
            var configuration = await BatterySimulation.Configure(h, capacity: 10);
            // Far more minutes than are simulated before the stop.
            configuration.SimulationEndTime = BatterySimulation.From.AddYears(1000);
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            var status = Assert.IsType<SimulationStatusViewModel>(main.ActiveViewModel);
            // Going back to the configuration screen lets the same configuration start a second
            // run.
            h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.SimulationConfiguration);
            await configuration.StartSimulationCommand.ExecuteAsync(null);
            // Both runners must report Started before a stop is sent; otherwise a stop could reach
            // a run that has not started yet.
            await ClientHarness.WaitUntil(() => status.CurrentRunners.Count == 2 && status.CurrentRunners.All(x => x.Status == SimulationStatus.Started));
            Assert.True(status.HasActiveRunners);
            var (first, second) = (status.CurrentRunners[0], status.CurrentRunners[1]);

            var store = h.Store();
            await status.CancelSimulationCommand.ExecuteAsync(first.RunnerId);
            await ClientHarness.WaitUntil(() => first.Status == SimulationStatus.Cancelled);
            Assert.True(first.HasStopped);
            Assert.StartsWith("Cancelled after", first.Message);
            Assert.Equal(SimulationStatus.Started, second.Status);
            lock (store.Sync)
            {
                var run = store.Runs.Single(x => x.RunnerId == first.RunnerId);
                Assert.Equal(SimulationStatus.Cancelled, run.Status);
                // Fewer simulated minutes than the run's span shows that the run stopped early
                // rather than finishing.
                Assert.True(run.SimulatedMinutes < (run.To - run.From).TotalMinutes);
                // What was computed up to the stop is kept as its result.
                Assert.Equal("Battery1", Assert.Single(run.Data.Assets).AssetName);
            }

            // Cancelling all runs stops only the runner that is still going, and the wait ends
            // when no active runners remain.
            await status.CancelAllSimulationsCommand.ExecuteAsync(null);
            await ClientHarness.WaitUntil(() => second.Status == SimulationStatus.Cancelled && !status.HasActiveRunners);
            lock (store.Sync) Assert.All(store.Runs, x => Assert.Equal(SimulationStatus.Cancelled, x.Status));

            // Stopping an unknown runner gives an error.
            Assert.True((await h.Get<ISimulationApiService>().Controls.StopSimulation(Guid.NewGuid())).IsT1);
        }
        finally
        {
            BatterySimulation.LeaveStatusScreen(h);
        }
    }
}
