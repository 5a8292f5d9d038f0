/*
 * Keeps a live list of simulation runners for a status view, filled from the API or, in debug
 * mode, from built-in test data. A dispatcher timer ticking every 250 ms refreshes at most about
 * once a second while auto-updating is on, and commands and navigation also call UpdateRunners;
 * the CurrentlyUpdating flag keeps these from overlapping. Each refresh maps the status DTO into
 * entries and merges them into CurrentRunners by RunnerId under a semaphore. It then refreshes the
 * detail pane and stamps LastUpdate. Leaving the view stops the timer, and arriving with a
 * SimulationStatusParameter restarts it.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf.Types;
using SiMon_Common;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Shared.DTO;

using TorleLor.Shared.Results;
using TorleLor.Shared.Resources.TestData;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace TorleLor.Client.Library.ViewModels;

public partial class SimulationStatusViewModel : SimulationClientBaseViewModel
{
    private readonly IMapper _Mapper;
    private readonly ISimulationResourceCacheService _ResourceCacheService;
    private readonly ILoggingManager _Logger;
    private readonly IDispatcherService _Dispatcher;

    /// <summary>
    /// One slot, so mapping and merging of one result set finishes before another can touch
    /// CurrentRunners.
    /// </summary>
    private readonly SemaphoreSlim _RunnersSemaphore = new(1, 1);
    private IDispatcherTimer _DispatcherTimer;

    [ObservableProperty]
    private bool _HasUpdatedBefore;

    [ObservableProperty]
    private bool _HasAnyRunners;

    [ObservableProperty]
    private bool _HasActiveRunners;

    [ObservableProperty]
    private bool _CurrentlyUpdating;

    /// <summary>
    /// Starts true so the timer refreshes from its first ticks; when false, only commands and
    /// navigation refresh.
    /// </summary>
    [ObservableProperty]
    private bool _IsAutoUpdatingEnabled = true;

    [ObservableProperty]
    private bool _IsDetailPaneVisible;

    [ObservableProperty]
    private bool _IsDebugModeActive;

    /// <summary>
    /// UTC time of the last finished refresh; the default value lies far in the past, so the first
    /// tick always passes the one-second check.
    /// </summary>
    [ObservableProperty]
    private DateTime _LastUpdate;

    [ObservableProperty]
    private SimulationStatusEntry _SelectedRunner;

    /// <summary>
    /// Guid.Empty means no runner is chosen, and UpdateDetailPaneRunner then leaves DetailRunner
    /// untouched.
    /// </summary>
    [ObservableProperty]
    private Guid _DetailRunnerID = Guid.Empty;

    [ObservableProperty]
    private SimulationStatusEntry _DetailRunner;

    public SimulationStatusViewModel(
        ISimulationApiService apiService,
        IMapper mapper,
        ISimulationResourceCacheService resourceCacheService,
        IClientCommunicationService communicationService,
        ISettingsService settingsService,
        ILoggingManager logger,
        IDispatcherService dispatcherService)
        : base(apiService, settingsService, communicationService)
    {
        _Mapper = mapper;
        _ResourceCacheService = resourceCacheService;
        _Logger = logger;
        _Dispatcher = dispatcherService;

        _DispatcherTimer = dispatcherService.GetDispatcherTimer();
        // The 250 ms interval is only the polling grain; the tick handler throttles real refreshes
        // to one second after LastUpdate.
        _DispatcherTimer.Interval = TimeSpan.FromMilliseconds(250);
        _DispatcherTimer.Tick += DispatcherTimer_Tick;
        _DispatcherTimer.Start();
    }

    /// <summary>
    /// Awaited after every refresh and after each clear of the list; the base version does nothing.
    /// </summary>
    protected virtual async Task OnStatusUpdated()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// Entries survive refreshes and are updated in place by RunnerId; the list is emptied only by
    /// ClearRunningList and when debug mode is switched off.
    /// </summary>
    public List<SimulationStatusEntry> CurrentRunners { get; } = new();

    public override string ViewModelTitle => "Simulation status";

    [RelayCommand]
    private async Task UpdateCurrentStatus()
    {
        // Command-driven refresh runs silently, without a progress dialog.
        await UpdateRunners(false);
    }

    [RelayCommand]
    private async Task ClearRunningList()
    {
        CurrentRunners.Clear();
        await OnStatusUpdated();
    }

    [RelayCommand]
    private async Task CancelSimulation(Guid runnerID)
    {
        // Runners in debug mode come from test data, so no stop request is sent.
        if (IsDebugModeActive)
            return;

        await ApiService.Controls.StopSimulation(runnerID);
    }

    [RelayCommand]
    private async Task CancelAllSimulations()
    {
        if (IsDebugModeActive)
            return;

        // ToList snapshots the still-running entries before the awaits, so a timer refresh adding
        // runners meanwhile cannot invalidate the enumeration.
        foreach (var runner in CurrentRunners.Where(x => !x.HasStopped).ToList())
        {
            await ApiService.Controls.StopSimulation(runner.RunnerId);
        }
    }

    [RelayCommand]
    private async Task ShowResults(SimulationStatusEntry entry)
    {
        if (IsDebugModeActive)
        {
            await ShowInformationAsync("Debug mode active, switching to debug target view");
            await SwitchViewAsync<DebugTargetViewModel>(null);
            return;
        }

        if (entry is null)
            return;

        if (!entry.HasStopped)
            return;

        var runnerID = entry.RunnerId;
        var queryResult = await ApiService.Results.GetResultForRunner(runnerID);


        // The query result has three cases: success, no content, or an error; the last two are
        // reported to the user and end the command.
        if (queryResult.TryPickT0(out var querySuccess, out var noContentOrError) is false)
        {
            await noContentOrError.Match(
              (NoContent noContent) => ShowWarningAsync("Received no reults"),
              (Error<ErrorData> error) => HandleError("Failed to fetch results", error)
            );
            return;
        }

        if (queryResult.TryPickT0(out var querySuccess2, out var noContentOrError2) is false)
            return;

        var finishedResult = querySuccess2.Value;
        // A success without a value returns without navigating.
        if (finishedResult is null)
            return;

        var switchParameter = new SimulationResultNavigationParameter(FinishedSimulationResultMapper.ToResult(finishedResult));
        await SwitchViewAsync<SimulationResultViewModel>(switchParameter);
    }

    private async Task HandleError(string message, Error<ErrorData> error)
    {
        // The user sees the message first, then the same message is logged with the error data.
        await ShowErrorAsync(message, error);
        _Logger.LogError(message, error);
    }

    [RelayCommand]
    private async Task ShowDetailPane(Guid runnerID)
    {
        // Both values must be set before the call, because UpdateDetailPaneRunner returns early
        // unless the pane is visible and the ID is non-empty.
        DetailRunnerID = runnerID;
        IsDetailPaneVisible = true;
        await UpdateDetailPaneRunner();
    }

    [RelayCommand]
    private void HideDetailPane()
    {
        IsDetailPaneVisible = false;
    }

    partial void OnIsDebugModeActiveChanged(bool value)
    {
        // Leaving debug mode drops the test entries; since merging matches by RunnerId, they would
        // otherwise stay in the list next to API runners.
        if (value is false)
            CurrentRunners.Clear();
    }

    [RelayCommand]
    private async Task ToggleDebugMode()
    {
        IsDebugModeActive = !IsDebugModeActive;
        // Refreshes with progress; when debug mode was just turned on, the list is cleared and
        // rebuilt from test data.
        await UpdateRunners(true);
    }

    /// <summary>
    /// CurrentlyUpdating is the only guard against overlapping refreshes from the timer, commands
    /// and navigation. It is reset in a finally block, so an exception in any awaited step does
    /// not block later refreshes, including the timer's.
    /// </summary>
    private async Task UpdateRunners(bool showProgress)
    {
        if (CurrentlyUpdating)
            return;

        CurrentlyUpdating = true;

        try
        {
            if (IsDebugModeActive is false)
            {
                await UpdateApiRunners(showProgress);
            }
            else
            {
                // Clearing first makes every debug refresh rebuild the list instead of merging;
                // ClearRunningList also awaits OnStatusUpdated, so the hook runs twice per debug
                // refresh.
                await ClearRunningList();
                await UpdateDebugRunners();
            }

            // Set even when the API query failed, because the failure paths return without
            // throwing.
            HasUpdatedBefore = true;
            await UpdateDetailPaneRunner();
            LastUpdate = DateTime.UtcNow;
        }
        finally
        {
            CurrentlyUpdating = false;
        }
        // Runs only when the try block completed, so a refresh that throws skips the hook.
        await OnStatusUpdated();
    }

    private async Task UpdateApiRunners(bool showProgress)
    {
        if (showProgress)
        {
            await UpdateApiRunners();
        }
        else
        {
            await UpdateApiRunnersSilently();
        }
    }

    private async Task UpdateApiRunners()
    {
        // The controller is handed to HandleManualApiUpdateRequest; when that returns false the
        // refresh stops here without calling SetFinished.
        var controller = await ShowIndeterminedProgressAsync("Please wait, fetching active simulations ..");

        var shouldContinue = await HandleManualApiUpdateRequest(controller);
        if (!shouldContinue)
            return;

        var queryResult = await ApiService.Controls.GetSimulationStatus();

        if (queryResult.TryPickT0(out var querySuccess, out var error) is false)
        {
            // On failure only HasActiveRunners is cleared; CurrentRunners and HasAnyRunners keep
            // their previous values.
            HasActiveRunners = false;
            controller.SetFinished(false, "Failed to fetch active simulations");
            _Logger.LogError(error);
            return;
        }

        await UpdateRunnersFromResult(querySuccess.Value);
        controller.SetFinished(true, "Updated active simulations");
    }

    private async Task UpdateApiRunnersSilently()
    {
        var shouldContinue = await HandleManualApiUpdateRequest();
        if (shouldContinue is false)
            return;

        var queryResult = await ApiService.Controls.GetSimulationStatus();

        if (queryResult.TryPickT0(out var querySuccess, out var error) is false)
        {
            HasActiveRunners = false;
            _Logger.LogError(error);
            return;
        }

        await UpdateRunnersFromResult(querySuccess.Value);
    }

    private async Task UpdateDebugRunners()
    {
        // Test data goes through the same mapping and merge as API data.
        var debugRunnerInfo = AllSimulationStatusConfigurations.Groups();
        await UpdateRunnersFromResult(debugRunnerInfo);
    }

    private async Task UpdateRunnersFromResult(AllSimulationStatusDto allStatusResult)
    {
        try
        {
            await _RunnersSemaphore.WaitAsync();
            var statusContainer = _Mapper.Map<AllSimulationStatusItems>(allStatusResult);

            List<SimulationStatusEntry> updatedStatusEntries = statusContainer.Items;
            SynchronizeRunnersAndCurrentStatus(updatedStatusEntries);

            // HasAnyRunners counts the merged list, including runners missing from the latest
            // result, while HasActiveRunners looks only at the latest result set.
            HasAnyRunners = CurrentRunners.Count > 0;
            HasActiveRunners = updatedStatusEntries.Exists(x => x.RunningOrAboutToRun);

        }
        finally
        {
            _RunnersSemaphore.Release();
        }
    }

    /// <summary>
    /// Merges by RunnerId: unknown IDs are enriched and appended, known ones are updated in place
    /// through Update, and runners absent from the new set are kept. ToDictionary throws if
    /// CurrentRunners holds a RunnerId twice. Entries appended during the loop are not added to the
    /// lookup, so an ID repeated within one result set is appended twice.
    /// </summary>
    private void SynchronizeRunnersAndCurrentStatus(List<SimulationStatusEntry> updatedStatusEntries)
    {
        // Create a lookup dictionary for faster searching
        var lookup = CurrentRunners.ToDictionary(x => x.RunnerId);

        foreach (var updatedStatusEntry in updatedStatusEntries)
        {
            // Try to find the matching runner in the current list using the dictionary
            if (!lookup.TryGetValue(updatedStatusEntry.RunnerId, out SimulationStatusEntry? matchingRunner))
            {
                // If the runner does not exist in the current list, add it
                EnrichResultItem(updatedStatusEntry);
                CurrentRunners.Add(updatedStatusEntry);
                continue;
            }

            // If the runner exists, update its properties
            matchingRunner.Update(updatedStatusEntry);
        }
    }

    /// <summary>
    /// Runs only for newly added entries; when the cache has no definition for the SimulationId,
    /// SimulationInfo is left unchanged.
    /// </summary>
    private void EnrichResultItem(SimulationStatusEntry resultItem)
    {
        var simulationDefinitions = _ResourceCacheService.SimulationDefinitions;

        if (simulationDefinitions.TryGetValue(resultItem.SimulationId, out var simulationInfo))
        {
            resultItem.SimulationInfo = simulationInfo;
        }
    }

    private async Task UpdateDetailPaneRunner()
    {
        if (IsDetailPaneVisible is false)
            return;

        var runnerID = DetailRunnerID;

        if (runnerID == Guid.Empty)
            return;

        // Becomes null when the ID is no longer in CurrentRunners, for example after the list was
        // cleared.
        DetailRunner = CurrentRunners.FirstOrDefault(x => x.RunnerId == runnerID);
        await Task.CompletedTask;
    }

    private bool FilterRunners(object item)
    {
        // Accepts every SimulationStatusEntry and rejects any other object.
        if (item is not SimulationStatusEntry runner)
            return false;

        return true;
    }

    private async void DispatcherTimer_Tick(object sender, EventArgs e)
    {
        if (CurrentlyUpdating)
            return;

        if (IsAutoUpdatingEnabled is false)
            return;

        var timespanSinceLastUpdate = DateTime.UtcNow - LastUpdate;
        // Measured from the end of the last refresh: a tick 0.75 s after LastUpdate returns, and
        // the tick at 1.0 s proceeds.
        if (timespanSinceLastUpdate < TimeSpan.FromSeconds(1))
            return;

        await UpdateRunners(false);
    }

    public override async void OnNavigation(object payload)
    {
        base.OnNavigation(payload);

        // Every navigation here leaves debug mode, and the change hook drops test entries if it
        // was on.
        IsDebugModeActive = false;

        if (payload is not SimulationStatusParameter parameter)
            return;

        // Only a SimulationStatusParameter payload restarts a timer stopped by OnAwayNavigation;
        // other payloads return before this point.
        if (!_DispatcherTimer.IsEnabled)
        {
            _DispatcherTimer.Start();
            Trace.TraceInformation("Started update timer");
        }

        var updated = false;
        if (parameter.UpdateRunners)
        {
            await UpdateCurrentStatus();
            updated = true;
        }

        // A first visit without a requested refresh still loads the list once.
        if (HasUpdatedBefore is false && updated is false)
        {
            await UpdateCurrentStatus();
        }
    }

    public override void OnAwayNavigation()
    {
        // Leaving also resets debug mode, so the next visit starts from API data.
        IsDebugModeActive = false;

        if (_DispatcherTimer.IsEnabled)
        {
            _DispatcherTimer.Stop();
            Trace.TraceInformation("Stopped update timer");
        }
    }
}
