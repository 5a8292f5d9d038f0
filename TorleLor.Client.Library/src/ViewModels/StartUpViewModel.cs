/*
 * Runs the application's start screen. On the first navigation it loads settings, checks the api,
 * refreshes the cached simulation definitions, models, model templates and data sources, adds one
 * landing page tile with an item count for each of three of those kinds, and then lists recent
 * projects that match the cache. Later navigations only reload the recent projects, because
 * WasUpdatedBefore is set once a full pass completes. HasTiles follows the tile collection through
 * a CollectionChanged handler. The commands switch to other view models through the base class.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Classes;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels;

/// <summary>
/// The view model to access the application.
/// </summary>
public partial class StartUpViewModel : SimulationClientBaseViewModel
{
    private readonly IStorageService _StorageService;
    private readonly ISimulationApiService _ApiService;
    private readonly ISimulationResourceCacheService _SimulationResourceCache;
    private readonly ISettingsService _SettingsService;

    /// <summary>
    /// Set to true only at the end of a first navigation pass that throws nothing. If an exception
    /// leaves the try block, it stays false and the next navigation runs the full pass again.
    /// </summary>
    [ObservableProperty]
    private bool _WasUpdatedBefore;
    /// <summary>
    /// Not assigned directly anywhere here; LandingPageTiles_CollectionChanged keeps it equal to
    /// whether any tile exists.
    /// </summary>
    [ObservableProperty]
    private bool _HasTiles;
    [ObservableProperty]
    private bool _IsLoading;

    /// <summary>
    /// The constructor subscribes to this instance only, so HasTiles stays in sync only while this
    /// same collection is changed in place rather than replaced.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<LandingPageTileEntry> _LandingPageTiles = [];

    [ObservableProperty]
    private ObservableCollection<RecentProject> _RecentProjects = [];

    public StartUpViewModel(
        IStorageService storageService,
        ISimulationApiService apiService,
        ISimulationResourceCacheService simulationResourceCache,
        ISettingsService settingsService,
        IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        _StorageService = storageService;
        _ApiService = apiService;
        _SimulationResourceCache = simulationResourceCache;
        _SettingsService = settingsService;
        LandingPageTiles.CollectionChanged += LandingPageTiles_CollectionChanged;
    }

    private void LandingPageTiles_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Recomputed on every change, so Clear gives false and the first Add gives true.
        HasTiles = LandingPageTiles.Any();
    }

    /// <inheritdoc cref="SimulationClientBaseViewModel.ViewModelTitle"/>
    public override string ViewModelTitle => "Overview";

    /// <summary>
    /// The text for the splash screen.
    /// </summary>
    public string SplashText => Resources.Resources.AppInfo_Description;

    /// <inheritdoc cref="SimulationClientBaseViewModel.OnNavigation(object?)"/>
    public override async void OnNavigation(object? payload)
    {
        // Repeat visits skip settings, api checks and the base navigation, and only refresh the
        // recent projects against the current cache.
        if (WasUpdatedBefore)
        {
            await LoadRecentProjects();
            return;
        }

        try
        {
            IsLoading = true;

            // Order matters: recent projects load last because TryToEnrichProject reads the
            // simulation definitions that SendInitialRequests fills into the cache.
            await InitialiseSettings();
            await SendInitialRequests();
            await LoadRecentProjects();

            // Reached only on the first pass, and only if the three preceding awaits complete
            // without throwing.
            base.OnNavigation(payload);
        }
        finally
        {
            // Runs even when a step throws, so the loading flag is never left set.
            IsLoading = false;
        }

        WasUpdatedBefore = true;
    }

    [RelayCommand]
    private async Task SendInitialRequests()
    {
        await UpdateApi();
    }

    [RelayCommand]
    private async Task InitialiseSettings()
    {
        await _SettingsService.LoadSettings(null, int.MaxValue);
    }

    [RelayCommand]
    private async Task LoadRecentProjects()
    {
        // Asks storage for at most 10 projects. The collection is cleared first, so reloading
        // replaces the list rather than appending to it.
        List<RecentProject> projects = await _StorageService.GetRecentProjects(10);

        RecentProjects.Clear();
        foreach (RecentProject project in projects)
        {
            // Projects whose simulation is not in the cache are dropped from the list instead of
            // being shown without a name.
            bool enriched = TryToEnrichProject(project);
            if (!enriched)
                continue;

            RecentProjects.Add(project);
        }
    }

    [RelayCommand]
    private async Task SwitchToCreateSelection()
        => await SwitchViewAsync<CreateSimulationViewModel>(null, true);

    [RelayCommand]
    private async Task SwitchToExistingSelection()
        => await SwitchViewAsync<SelectSimulationViewModel>(null, true);

    /// <summary>
    /// Looks up the project's SimulationId in the cached definitions. On a hit it copies the cached
    /// name onto the project and returns true. On a miss it returns false and leaves the project
    /// unchanged.
    /// </summary>
    private bool TryToEnrichProject(RecentProject project)
    {
        Guid Id = project.SimulationId;
        bool retrieved = _SimulationResourceCache.SimulationDefinitions.TryGetValue(Id, out SimulationInfo? info);
        if (!retrieved)
            return false;

        // The null-forgiving operator relies on TryGetValue having returned true at this point.
        project.SimulationName = info!.Name;
        return true;
    }

    [RelayCommand]
    private async Task LoadRecentProject(RecentProject? recentProject)
    {
        // A command invoked without a selected project does nothing.
        if (recentProject is null)
            return;

        // The recent project is passed as the navigation payload to the selection view.
        await SwitchViewAsync<SelectSimulationViewModel>(recentProject, false);
    }

    [RelayCommand]
    private async Task ResetHeartbeatStatusAndUpdateApi()
    {
        // EnableApi runs first because UpdateApi returns at once whenever the api service reports
        // IsDisabled.
        await _ApiService.EnableApi(false, true);
        await UpdateApi();
    }

    [RelayCommand]
    private async Task NavigateToTilePage(LandingPageTileType type)
    {
        // Only the three tile types below navigate; any other value does nothing.
        switch (type)
        {
            case LandingPageTileType.Model:
                await SwitchViewAsync<SimulationModelsViewModel>(null, false);
                break;
            case LandingPageTileType.Definition:
                await SwitchViewAsync<RemoteDefinitionsViewModel>(null, false);
                break;
            case LandingPageTileType.DataSource:
                await SwitchViewAsync<DataSourcesViewModel>(null, false);
                break;
        }
    }

    /// <summary>
    /// Updates the api states and retrieves the simulations.
    /// </summary>
    private async Task UpdateApi()
    {
        // When the api is disabled, no progress notification is shown and the tiles keep their
        // current contents.
        if (_ApiService.IsDisabled)
            return;

        ProgressNotificationController progressController = await ShowIndeterminedProgressAsync("Please wait", "Checking api connection");

        // If the check fails, this method returns without calling SetFinished itself.
        bool healthy = await CheckStatusAndHealth(progressController, false);
        if (!healthy)
            return;

        progressController.UpdateNotificationMessage("Fetching data from api ..", true);
        AddToActivityLog("Fetching data from api ..");
        // Old tiles are removed before refetching so counts are not duplicated. HasTiles is false
        // until the first fetch adds a tile.
        LandingPageTiles.Clear();

        bool allSuccessful = true;
        // The && short-circuits, so the first failure skips every later fetch. For example, if
        // models fail, templates and data sources are never requested, and only the definition
        // tile added before the failure remains.
        allSuccessful = allSuccessful && await FetchSimulationsFromApi(progressController);
        allSuccessful = allSuccessful && await FetchSimulationModelsFromApi(progressController);
        allSuccessful = allSuccessful && await FetchSimulationModelTemplatesFromApi(progressController);
        allSuccessful = allSuccessful && await FetchSimulationDataSourcesFromApi(progressController);

        AddToActivityLog("Fetching data from api finished");
        // After a failure, the failing fetch has already called SetFinished with its own message,
        // and this branch calls SetFinished again with the summary.
        if (allSuccessful)
        {
            progressController.SetFinished(success: true, finishMessage: "Finished fetching data from api");
        }
        else
        {
            progressController.SetFinished(success: false, finishMessage: "Finished fetching data from api with errors. See details for more details about the errors.");
        }
    }

    private async Task<bool> FetchSimulationsFromApi(ProgressNotificationController controller)
    {
        AddToActivityLog("Fetching available simulations ..");

        bool success = await _SimulationResourceCache.UpdateSimulationDefinitions();
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch simulations");
            AddToActivityLog("Failed to fetch simulations", MessagePriority.Warning);
            return false;
        }

        // Only user-created definitions are counted. With 5 cached definitions of which 2 are
        // user-created, the tile reads "Simulation definitions (2)".
        int itemCount = _SimulationResourceCache.SimulationDefinitions.Count(x => x.Value.IsUserCreated);
        CreateLandingPageTile(LandingPageTileType.Definition, itemCount);

        AddToActivityLog($"Fetching available simulations finished, current simulation definition count: {itemCount}");
        return true;
    }

    private async Task<bool> FetchSimulationModelsFromApi(ProgressNotificationController controller)
    {
        AddToActivityLog("Fetching available simulation models ..");

        bool success = await _SimulationResourceCache.UpdateModels();
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch simulation models");
            AddToActivityLog("Failed to fetch simulation models", MessagePriority.Warning);
            return false;
        }

        int itemCount = _SimulationResourceCache.SimulationModels.Count;
        CreateLandingPageTile(LandingPageTileType.Model, itemCount);

        AddToActivityLog($"Fetching available simulation models finished, current simulation model count: {itemCount}");
        return true;
    }

    private async Task<bool> FetchSimulationModelTemplatesFromApi(ProgressNotificationController controller)
    {
        AddToActivityLog("Fetching available simulation model templates ..");

        bool success = await _SimulationResourceCache.UpdateModelTemplates();
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch simulation model templates");
            AddToActivityLog("Failed to fetch simulation model templates", MessagePriority.Warning);
            return false;
        }

        // Templates are counted for the log only; no landing page tile is created for them.
        int itemCount = _SimulationResourceCache.SimulationModelTemplates.Count;
        AddToActivityLog($"Fetching available simulation model templates finished, current simulation model count: {itemCount}");
        return true;
    }

    private async Task<bool> FetchSimulationDataSourcesFromApi(ProgressNotificationController controller)
    {
        AddToActivityLog("Fetching available data sources ..");

        bool success = await _SimulationResourceCache.UpdateDataSources();
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch data sources");
            AddToActivityLog("Failed to fetch data sources", MessagePriority.Warning);
            return false;
        }

        int itemCount = _SimulationResourceCache.DataSources.Count;
        CreateLandingPageTile(LandingPageTileType.DataSource, itemCount);

        AddToActivityLog($"Fetching available data sources finished, current simulation model count: {itemCount}");
        return true;
    }

    /// <summary>
    /// Builds the heading and description from the resource count format strings. With Model and an
    /// amount of 3, the heading is "Simulation models (3)". A tile type with no case here still
    /// adds a tile, with an empty heading and description.
    /// </summary>
    private void CreateLandingPageTile(LandingPageTileType tileType, int amount)
    {
        string heading = string.Empty;
        string description = string.Empty;

        switch (tileType)
        {
            case LandingPageTileType.Model:
                heading = $"Simulation models ({amount})";
                description = string.Format(
                    Resources.Resources.SimulationType_SimulationModel_Description_ItemCount,
                    amount);
                break;
            case LandingPageTileType.Definition:
                heading = $"Simulation definitions ({amount})";
                description = string.Format(
                    Resources.Resources.SimulationType_SimulationDefinition_Description_ItemCount,
                    amount);
                break;
            case LandingPageTileType.DataSource:
                heading = $"Data sources ({amount})";
                description = string.Format(
                    Resources.Resources.SimulationType_DataSources_Description_ItemCount,
                    amount);
                break;
        }

        LandingPageTileEntry tile = new(heading, description, tileType);

        // Adding the tile raises CollectionChanged, which sets HasTiles to true.
        LandingPageTiles.Add(tile);
    }
}
