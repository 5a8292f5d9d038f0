/*
 * Loads monitoring results for a group of simulation runs and turns them into per-run rows that
 * can be sorted and filtered. Navigating with a SimulationResultGroup copies its runs into
 * LatestResults. FetchInformation then loads each run's container from the result cache or the API
 * into FetchedResults, while building one ValueDisplay row per run from that run's range inputs.
 * The selectable assets and properties come from the first fetched container only. Choosing a
 * property writes each run's last recorded value into its row, sort and filter commands reorder or
 * flag those rows, and each of these steps ends with the OnResultsUpdated hook.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf.Types;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Shared.Extensions;
using TorleLor.Shared.Results;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text.Json;
using TorleLor.Client.Library.Models;
using SiMon_Common.Interfaces.Services;

namespace TorleLor.Client.Library.ViewModels;

public partial class SimulationResultsCalculationViewModel : SimulationClientBaseViewModel
{
    private readonly ISimulationResourceCacheService _ResourceCacheService;
    private readonly ISimulationResultCache _SimulationResultCache;
    private readonly ILoggingManager _Logger;
    private readonly IDispatcherService _DispatcherService;

    [ObservableProperty]
    private bool _CurrentlyFetchingResults;

    [ObservableProperty]
    private bool _CurrentlyUpdatingCollection;

    [ObservableProperty]
    private bool _FilterGreaterThanActive;

    [ObservableProperty]
    private bool _FilterLessThanActive;

    [ObservableProperty]
    private double _FilterGreaterThanValue;
    [ObservableProperty]
    private double _FilterLessThanValue;

    [ObservableProperty]
    private ObservableCollection<MonitoredAsset> _AvailableAssets = new ObservableCollection<MonitoredAsset>();

    [ObservableProperty]
    private ObservableCollection<FinishedSimulationResult> _LatestResults = new ObservableCollection<FinishedSimulationResult>();

    [ObservableProperty]
    private ObservableCollection<ValueDisplay> _DisplayValues = new ObservableCollection<ValueDisplay>();

    /// <summary>
    /// Monitoring containers keyed by runner id. UpdateDisplayValues walks this dictionary and
    /// matches each key to the ValueDisplay row with the same RunnerID.
    /// </summary>
    [ObservableProperty]
    private Dictionary<Guid, AssetPropertyMonitoringResultContainer> _FetchedResults = new Dictionary<Guid, AssetPropertyMonitoringResultContainer>();


    public SimulationResultsCalculationViewModel(ISimulationApiService apiService,
        ISimulationResourceCacheService resourceCacheService,
        ISimulationResultCache simulationResultCache, 
        IClientCommunicationService communicationService,
        ISettingsService settingsService,
        ILoggingManager logger, 
        IDispatcherService dispatcherService)
        : base(apiService, settingsService, communicationService)
    {
        _ResourceCacheService = resourceCacheService;
        _SimulationResultCache = simulationResultCache;
        _Logger = logger;
        _DispatcherService = dispatcherService;
    }

    public override string ViewModelTitle => "Simulation results";

    /// <summary>
    /// Payloads other than a SimulationResultGroup stop after the base call, leaving the current
    /// rows and results as they are.
    /// </summary>
    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        if (payload is not SimulationResultGroup parameter)
            return;

        // Assigning a new collection through the generated property raises a change notification,
        // so bound views switch to the new run list.
        LatestResults = new ObservableCollection<FinishedSimulationResult>();
        foreach (var simResult in parameter.Results)
        {
            LatestResults.Add(simResult);
        }

        // The fetch is awaited first so that an override of OnResultsUpdated already sees the
        // rebuilt rows.
        await FetchInformation();

        await OnResultsUpdated();
    }

    /// <summary>
    /// Extension hook that runs after fetching, selecting, sorting and filtering; the base version
    /// does nothing.
    /// </summary>
    protected virtual async Task OnResultsUpdated()
    {
        await Task.CompletedTask;
    }

    #region Selection

    [RelayCommand]
    private async Task UpdatePropertySelection(MonitoredAssetProperty selectedAssetProperty)
    {
        try
        {
            // The finally block resets the busy flag even when the update throws.
            CurrentlyUpdatingCollection = true;
            var assetName = selectedAssetProperty.AssetName;
            var propertyName = selectedAssetProperty.PropertyName;

            await UpdateDisplayValues(assetName, propertyName);
        }
        finally
        {
            CurrentlyUpdatingCollection = false;
        }
    }

    /// <summary>
    /// Precondition: every fetched container must hold the named asset and property, and every
    /// fetched runner must have a row in DisplayValues. Otherwise First or Last throws and the
    /// update stops part way through.
    /// </summary>
    private async Task UpdateDisplayValues(string assetName, string propertyName)
    {
        foreach (var kvp in FetchedResults)
        {
            var runnerID = kvp.Key;
            var itemAssets = kvp.Value.Assets;
            var monitoringResult = itemAssets.First(x => x.AssetName == assetName);
            var propValueCollection = monitoringResult.Properties.First(x => x.PropertyName == propertyName);
            var lastValue = propValueCollection.PropertyValues.Last();
            // The stored value is expected to be a JsonElement holding a number; the cast or
            // GetDouble throws otherwise.
            JsonElement actualLastValue = (JsonElement)lastValue.Value;
            double lastValueDouble = actualLastValue.GetDouble();

            // The row is changed in place rather than replaced, so the collection keeps its order
            // and any sort or filter flags.
            var displayValueToUpdateIndex = DisplayValues.IndexOf(DisplayValues.First(x => x.RunnerID == runnerID));
            DisplayValues[displayValueToUpdateIndex].Value = lastValueDouble;
        }

        await OnResultsUpdated();

        await Task.CompletedTask;
    }

    #endregion

    #region Sorting and Filtering

    [RelayCommand]
    private async Task SortValuesMaximum()
    {
        try
        {
            CurrentlyUpdatingCollection = true;
            // The sorted list is built with ToList before Clear, because the deferred query would
            // otherwise read from the collection that has just been emptied. Re-adding into the
            // same instance keeps existing bindings attached.
            List<ValueDisplay> orderedValues = DisplayValues.OrderByDescending(x => x.Value).ToList();
            DisplayValues.Clear();
            foreach (var value in orderedValues)
            {
                DisplayValues.Add(value);
            }

            await OnResultsUpdated();
        }
        finally
        {
            CurrentlyUpdatingCollection = false;
        }
    }

    [RelayCommand]
    private async Task SortValuesMinimum()
    {
        try
        {
            CurrentlyUpdatingCollection = true;
            // OrderBy is a stable sort, so rows with equal values keep their current relative
            // order.
            List<ValueDisplay> orderedValues = DisplayValues.OrderBy(x => x.Value).ToList();
            DisplayValues.Clear();
            foreach (var value in orderedValues)
            {
                DisplayValues.Add(value);
            }

            await OnResultsUpdated();
        }
        finally
        {
            CurrentlyUpdatingCollection = false;
        }
    }

    [RelayCommand]
    private async Task FilterGreaterThan()
    {
        try
        {
            CurrentlyUpdatingCollection = true;
            // Each row's flag is recomputed, so turning the filter off clears every
            // GreaterThanFiltered flag.
            var greaterThanValue = FilterGreaterThanValue;
            var greaterThanActive = FilterGreaterThanActive;
            foreach (var value in DisplayValues)
            {
                // Example: with a threshold of 5, rows valued 3, 5 and 7 give false, false and
                // true, because the comparison is strict.
                value.GreaterThanFiltered = greaterThanActive && value.Value > greaterThanValue;
            }
            await OnResultsUpdated();
        }
        finally
        {
            CurrentlyUpdatingCollection = false;
        }

    }

    [RelayCommand]
    private async Task FilterLessThan()
    {
        try
        {
            CurrentlyUpdatingCollection = true;
            var lessThanValue = FilterLessThanValue;
            var lessThanActive = FilterLessThanActive;
            foreach (var value in DisplayValues)
            {
                // Strict comparison: with a threshold of 5, only values below 5 are flagged, and a
                // value equal to 5 is not.
                value.LessThanFiltered = lessThanActive && value.Value < lessThanValue;
            }
            await OnResultsUpdated();
        }
        finally
        {
            CurrentlyUpdatingCollection = false;
        }
    }


    #endregion


    #region Fetch Results


    private async Task FetchInformation()
    {
        // The same controller is passed down, so messages for each run update this one
        // notification.
        var controller = await ShowIndeterminedProgressAsync("Please wait, fetching data");

        var success = await FetchResults(controller);

        // Runs even when some fetches failed, so runs that did load can still be selected.
        var setupSuccessful = SetUpSelectableAssetsAndProperties();

        if (success && setupSuccessful)
            controller.SetFinished(true, "Successfully fetched data");
        else
            controller.SetFinished(false, "Some issues while fetching data");
    }

    private bool SetUpSelectableAssetsAndProperties()
    {
        if (AvailableAssets == null || FetchedResults == null)
            return false;

        AvailableAssets.Clear();

        // On an empty dictionary FirstOrDefault returns a default pair whose Value is null, and
        // that case is reported as a failure.
        var firstFetchedResult = FetchedResults.FirstOrDefault();
        if (firstFetchedResult.Value == null)
            return false;

        List<AssetMonitoringResult> firstItemAssets = firstFetchedResult.Value.Assets;
        // Assets with no properties are skipped, because there is nothing in them to select.
        foreach (var monitoringResult in firstItemAssets.Where(x => x.Properties.Count > 0))
        {
            var assetName = monitoringResult.AssetName;
            var newMonitoredAsset = new MonitoredAsset()
                {
                    DisplayName = monitoringResult.DisplayName,
                    AssetName = assetName,
                    AssetProperties = new List<MonitoredAssetProperty>()
                };

                foreach (var resultCollection in monitoringResult.Properties)
                {
                    var propertyName = resultCollection.PropertyName;
                    var monitoredAssetProperty = new MonitoredAssetProperty()
                    {
                        PropertyName = propertyName,
                        AssetName = assetName
                    };

                    newMonitoredAsset.AssetProperties.Add(monitoredAssetProperty);
                }

                AvailableAssets.Add(newMonitoredAsset);
            }
        return true;
    }

    private async Task<bool> FetchResults(SiMon_Common.Services.Notifications.ProgressNotificationController controller)
    {
        var allFetched = true;
        try
        {
            CurrentlyFetchingResults = true;
            // Rows are rebuilt from scratch for the current LatestResults, one per run.
            DisplayValues.Clear();

            var simResults = LatestResults;
            foreach (var simResult in simResults)
            {
                var runnerID = simResult.RunnerId;

                var rangeValues = simResult.RangeValues;

                // A row is added for every run, so a run that fails to load still shows its inputs.
                if (!await FetchResultForSingleRunner(runnerID, controller))
                    allFetched = false;

                var newValueDisplay = new ValueDisplay
                {
                    RunnerID = runnerID,
                    Inputs = new ObservableCollection<AssetInputProperties>()
                };

                // The asset name is the key text before the first underscore. For example, a key
                // "Pump_2" gives "Pump", and a key without an underscore is used whole.
                List<AssetInputProperties> dataList = rangeValues
                .Select(outerPair => new AssetInputProperties
                {
                    AssetName = outerPair.Key.Split('_').First(),
                    AssetProperties = outerPair.Value
                        .Select(innerPair => new InputProperty
                        {
                            PropertyName = innerPair.Key,
                            Value = innerPair.Value
                        })
                        .ToList()
                })
                .ToList();

                foreach (var entry in dataList)
                {
                    newValueDisplay.Inputs.Add(entry);
                }
                DisplayValues.Add(newValueDisplay);
            }
        }
        finally
        {
            CurrentlyFetchingResults = false;
        }
        // This returns false when any single run fails to load.
        return allFetched;
    }

    private async Task<bool> FetchResultForSingleRunner(Guid runnerID, SiMon_Common.Services.Notifications.ProgressNotificationController controller)
    {
        // An empty id is treated as invalid and nothing is looked up for it.
        if(runnerID == Guid.Empty)
        {
            Trace.TraceWarning($"Invalid runner id {runnerID}");
            controller.UpdateNotificationMessage("Invalid id");
            return false;
        }

        // The cache is checked before the API, so a runner loaded earlier needs no network call.
        if (_SimulationResultCache.TryGetResult(runnerID, out var container) && container != null)
        {
            controller.UpdateNotificationMessage("Found results");
            SetResult(runnerID, container);
            return true; // Just quit in this case, the data has been set.
        }

        // Task.Run runs the API call on the thread pool rather than on the calling thread.
        var results = await Task.Run(() => ApiService.Results.GetMonitoredResults(runnerID));
        // TryPickT0 is false when the result holds the error case, which is then logged and
        // counted as a failed run.
        if (results.TryPickT0(out Success<AssetPropertyMonitoringResultContainer> success, out OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData> error) == false)
        {
            _Logger.LogError(error);
            controller.UpdateNotificationMessage("Failed to fetch results");
            return false;
        }
        AssetPropertyMonitoringResultContainer fetchedResult = success.Value;
        // The fetched container is cached, so later navigations to the same runner are served from
        // the cache.
        _SimulationResultCache.AddResult(runnerID, fetchedResult);
        controller.UpdateNotificationMessage($"Found results for runner {runnerID}");
        SetResult(runnerID, fetchedResult);
        return true;
    }

    private void SetResult(Guid runnerID, AssetPropertyMonitoringResultContainer container)
    {
        // TryAdd leaves an existing entry unchanged, so the first container stored for a runner is
        // kept.
        FetchedResults.TryAdd(runnerID, container);
    }

    #endregion
}
