/*
 * Loads and presents the results of one finished simulation run. OnNavigation takes the Result
 * from a SimulationResultNavigationParameter, then FetchInformation runs FetchResults and
 * FetchConfiguration in turn under a single progress notification. Results come from the result
 * cache keyed by runner id, or else from the API, which also fills the cache. SetResult then sorts
 * each asset's properties and publishes CurrentContainer. The relay commands turn assets or single
 * properties from that container into DiagramData entries with ScottPlot lines. Excel export works
 * only after Result, CurrentContainer and SimulationConfiguration have all been set.
 */
using ClosedXML.Excel;
using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json.Linq;
using OneOf;
using ScottPlot;
using SiMon_Common;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using System.Web;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class SimulationResultViewModel : SimulationClientBaseViewModel
    {
        #region Fields

        private readonly ISimulationResourceCacheService _ResourceCacheService;
        /// <summary>
        /// Keyed by runner id. FetchResults checks it before calling the API and adds each result
        /// it fetches from the API.
        /// </summary>
        private readonly ISimulationResultCache _SimulationResultCache;
        private readonly ILoggingManager _Logger;
        private readonly IDispatcherService _DispatcherService;

        /// <summary>
        /// Set only around the API call in FetchResults and cleared in its finally block, so a
        /// cache hit never toggles it.
        /// </summary>
        [ObservableProperty]
        private bool _CurrentlyFetchingResults;

        [ObservableProperty]
        private bool _CurrentlyUpdatingCollection;

        [ObservableProperty]
        private bool _ModelHasBeenSelected;

        [ObservableProperty]
        private bool _PropertyHasBeenSelected;

        [ObservableProperty]
        private bool _HighlightBorderIsVisible = false;

        [ObservableProperty]
        private string _DraggedItemName = "";

        /// <summary>
        /// Source of both ids used for fetching: RunnerId for results and SimulationId for
        /// configuration.
        /// </summary>
        [ObservableProperty] private FinishedSimulationResult? _Result;

        [ObservableProperty]
        private SimulationConfigurationDto? _SimulationConfiguration;

        [ObservableProperty]
        private ObservableCollection<PropertyValue> _PropertyValues = [];

        [ObservableProperty]
        private ObservableCollection<DiagramData> _DiagramsData = [];

        /// <summary>
        /// Published by SetResult; AddAllModelsIntoDiagrams and the Excel export read from it.
        /// </summary>
        [ObservableProperty]
        private AssetPropertyMonitoringResultContainer? _CurrentContainer;

        [ObservableProperty]
        private ModelConfigurationDto? _ModelConfiguration;

        [ObservableProperty]
        private Guid? _CurrentModelId;

        [ObservableProperty]
        private SimulationModelInfo? _ModelInformation;

        #endregion

        public override string ViewModelTitle => "Simulation results";

        public SimulationResultViewModel(ISimulationApiService apiService, ISimulationResourceCacheService resourceCacheService,
            ISimulationResultCache simulationResultCache, IClientCommunicationService communicationService, ISettingsService settingsService,
            ILoggingManager logger, IDispatcherService dispatcherService)
          : base(apiService, settingsService, communicationService)
        {
            _ResourceCacheService = resourceCacheService;
            _SimulationResultCache = simulationResultCache;
            _Logger = logger;
            _DispatcherService = dispatcherService;
        }

        public override async void OnNavigation(object? payload)
        {
            base.OnNavigation(payload);

            // For any other payload type, only the base navigation handling runs and nothing is
            // fetched.
            if(payload is not SimulationResultNavigationParameter parameter)
                return;

            Result = parameter.Result;

            await FetchInformation();
        }

        public async Task ExportResultContainerToExcel(string filePath)
        {
            // Returns without a notification if any input is missing, which includes the case
            // where FetchConfiguration found no configuration.
            if (CurrentContainer == null || SimulationConfiguration == null || Result == null)
                return;

            await ExcelExportProvider.ExportResultsToExcel(CurrentContainer, filePath, SimulationConfiguration, Result, Notifications);
        }

        #region Relay commands

        [RelayCommand]
        private void RemoveAllDiagrams()
        {
            DiagramsData.Clear();
        }

        [RelayCommand]
        private void RemoveDiagram(DiagramData diagramData)
        {
            DiagramsData.Remove(diagramData);
        }

        [RelayCommand]
        private void AddAllModelsIntoDiagrams()
        {
            // With no container or no assets, the existing diagrams are kept rather than cleared.
            if (CurrentContainer == null || (CurrentContainer.Assets.Count < 1))
                return;

            DiagramsData.Clear();

            // Adds one diagram per asset, each holding one line for every property that has
            // plottable data.
            foreach (var item in CurrentContainer.Assets)
            {
                AddDiagramWithAsset(item);
            }
        }

        [RelayCommand]
        private void OpenDiagramInDialog(DiagramData diagramData)
        {
            // Hands the diagram to whichever recipient handles OpenWpfDiagramControlMessage
            // through the messenger.
            Messenger.Send(new OpenWpfDiagramControlMessage("", diagramData));
        }

        [RelayCommand]
        private void AddDiagram()
        {
            DiagramsData.Add(new DiagramData());
        }

        [RelayCommand]
        private void AddDiagramWithAsset(AssetMonitoringResult? assetMonitoringResult)
        {
            DiagramData diagramData = new();

            // A null asset adds an empty diagram, the same as AddDiagram.
            if (assetMonitoringResult == null)
            {
                DiagramsData.Add(diagramData);
            }
            else
            {
                diagramData.Name = assetMonitoringResult.AssetName;
                diagramData.Description = assetMonitoringResult.DisplayName;

                // May be an empty list when no property of the asset yields data.
                diagramData.Lines = GetScottPlotDataFromAsset(assetMonitoringResult);

                DiagramsData.Add(diagramData);
            }
        }

        [RelayCommand]
        private void AddDiagramWithProperty(PropertyValueCollection? propertyValueCollection)
        {
            DiagramData diagramData = new();

            if (propertyValueCollection == null)
            {
                DiagramsData.Add(diagramData);
            }
            else
            {
                diagramData.Name = propertyValueCollection.PropertyName;
                diagramData.Description = propertyValueCollection.Description;

                var scottPlotData = GetScottPlotDataFromPropertyAsset(propertyValueCollection);
                // The single line is wrapped in a list, or the list is left empty when the
                // property yields no data.
                diagramData.Lines = scottPlotData == null ? [] : [scottPlotData];

                DiagramsData.Add(diagramData);
            }
        }

        #endregion

        #region Test

        /// <summary>
        /// Returns an empty list when Properties is null and skips every property for which no plot
        /// data could be built.
        /// </summary>
        public List<ScottPlotData> GetScottPlotDataFromAsset(AssetMonitoringResult assetProperties)
        {
            List<ScottPlotData> scottPlotData = [];

            if (assetProperties.Properties == null)
                return scottPlotData;

            foreach (var item in assetProperties.Properties)
            {
                var plotData = GetScottPlotDataFromPropertyAsset(item);
                if(plotData == null)
                    continue;

                scottPlotData.Add(plotData);
            }

            return scottPlotData;
        }

        public ScottPlotData? GetScottPlotDataFromPropertyAsset(PropertyValueCollection propertyValueCollection)
        {
            // The label prefers Description and falls back to PropertyName only when Description
            // is exactly empty. For example, Description "" with PropertyName "Temp" gives "Temp".
            string identifier = propertyValueCollection.Description;

            if (identifier == "")
                identifier = propertyValueCollection.PropertyName;

            ScottPlotData? scottPlotData = null;

            // The helper fills scottPlotData through ref. Each failure shows its own info
            // notification, so adding an asset with three empty properties shows three
            // notifications.
            if (!ScottPlotUtilityProvider.TryGetScottPlotData(propertyValueCollection.PropertyValues,
                identifier, propertyValueCollection.Unit, ref scottPlotData))
            {
                ShowInfo("No data for property: " + identifier);
                return null;
            }
            else
            {
                // A successful call that still leaves the data null returns null without a
                // notification.
                if (scottPlotData == null)
                    return null;
            }

            return scottPlotData;
        }

        #endregion

        #region Misc

        public void ShowError(string message) 
            => base.ShowError(message, TextNotificationArgs.Headerless);

        public void ShowInfo(string message)
            => base.ShowInformation(message, TextNotificationArgs.Headerless);

        public void ShowSuccess(string message)
            => base.ShowSuccess(message, TextNotificationArgs.Headerless);

        /// <summary>
        /// Configuration is fetched even when the results fetch fails. A failure is reported as a
        /// non-empty string and success as "".
        /// </summary>
        private async Task FetchInformation()
        {
            var controller = await ShowIndeterminedProgressAsync("Please wait, fetching data");
            var fetchResultsError = await FetchResults(controller);
            var fetchConfigurationError = await FetchConfiguration(controller);

            // When both steps fail, only the results error appears in the final message, because
            // that branch is checked first.
            if (fetchResultsError == "" && fetchConfigurationError == "")
            {
                controller.SetFinished(true, "Successfully fetched data");
            }
            else if (fetchResultsError != "")
            {
                controller.SetFinished(false, $"Some issues while fetching reuslts: {fetchResultsError}");
            }
            else
            {
                controller.SetFinished(false, $"Some issues while fetching configuration: {fetchConfigurationError}");
            }
        }

        private async Task<string> FetchResults(ProgressNotificationController controller)
        {
            var result = Result;

            if (result == null)
            {
                var msg = "Invalid result object";
                Trace.TraceWarning(msg);
                controller.UpdateNotificationMessage(msg);
                return "Result object was null";
            }

            var runnerID = result.RunnerId;
            if (runnerID == Guid.Empty)
            {
                Trace.TraceWarning($"Invalid runner id {runnerID}");
                controller.UpdateNotificationMessage("Invalid id");
                return "Invalid runner id";
            }

            // Counts as a hit only when TryGetResult succeeds and the container is non-null. A hit
            // skips the API call entirely.
            if (_SimulationResultCache.TryGetResult(runnerID, out var container) && container != null)
            {
                controller.UpdateNotificationMessage("Found results");

                SetResult(container);

                return "";
            }

            try
            {
                CurrentlyFetchingResults = true;

                // The API call runs through Task.Run. The first OneOf case is the success value,
                // and any other case is logged and reported as "Result not found".
                var results = await Task.Run(() => ApiService.Results.GetMonitoredResults(runnerID));
                if (results.TryPickT0(out var success, out var error) == false)
                {
                    _Logger.LogError(error);
                    controller.UpdateNotificationMessage("Failed to fetch results");
                    return "Result not found";
                }

                var fetchedResult = success.Value;
                // The fetched result is cached before SetResult runs, so a later navigation to the
                // same runner id is served from the cache.
                _SimulationResultCache.AddResult(runnerID, fetchedResult);

                controller.UpdateNotificationMessage("Found results");

                SetResult(fetchedResult);

                return "";
            }
            finally
            {
                CurrentlyFetchingResults = false;
            }
        }

        private async Task<string> FetchConfiguration(ProgressNotificationController controller)
        {
            controller.UpdateNotificationMessage("Fetching configuration");

            var result = Result;

            if (result == null)
            {
                var msg = "Invalid result object";
                Trace.TraceWarning(msg);
                controller.UpdateNotificationMessage(msg);
                return "Result object was null";
            }

            var simulationId = result.SimulationId;

            var response = await Task.Run(() => ApiService.Resources.GetConfigurationForSimulation(simulationId.ToString()));
            // The response has three cases. The third (error) case is checked first, and its
            // message becomes the returned error; the remainder is then either a configuration or
            // a no-configuration case.
            if (response.TryPickT2(out var error, out var remainder))
            {
                _Logger.LogError(error);
                controller.UpdateNotificationMessage("Failed to fetch configuration");
                return error.Value.Message;
            }

            // A missing configuration is not treated as an error. It returns "", so
            // FetchInformation reports success while SimulationConfiguration keeps its previous
            // value.
            if (remainder.TryPickT0(out var success, out var noConf) == false)
            {
                controller.UpdateNotificationMessage("No configuration found");
                return "";
            }

            var config = success.Value;
            SetConfiguration(config);

            controller.UpdateNotificationMessage("Found configuration");

            return "";
        }

        private void SetResult(AssetPropertyMonitoringResultContainer container)
        {
            var assets = container.Assets;

            foreach (var asset in assets)
            {
                // Assets with a null or empty property list are left unchanged.
                if (asset.Properties == null || (asset.Properties.Count < 1))
                    continue;

                // Replaces each list with a copy ordered by Description, so diagrams built from
                // this container list properties in that order.
                asset.Properties = asset.Properties.OrderBy(x => x.Description).ToList();
            }

            // Assigned after sorting, so the change notification for CurrentContainer already
            // carries the ordered property lists.
            CurrentContainer = container;                
        }

        private void SetConfiguration(SimulationConfigurationDto configuration)
        {
            SimulationConfiguration = configuration;
        }

        #endregion
    }
}
