/*
 * Shows the simulation models held in a resource cache service, with variant models nested under
 * their base model instead of listed at the top level. On the first navigation, the collection is
 * rebuilt from the cache as it stands and configuration templates are fetched; later navigations
 * keep the existing state. The fetch command asks the cache service to update its models and then
 * reruns the same rebuild. Selection commands set SelectedModel and can open the details pane or
 * switch to the configuration view for that model.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using System.Diagnostics.CodeAnalysis;
using SiMon_Common.Services.Notifications;

namespace TorleLor.Client.Library.ViewModels;

public partial class SimulationModelsViewModel : SimulationClientBaseViewModel
{
    protected readonly ISimulationResourceCacheService _ResourceCacheService;
    protected readonly IModelConfigurationBuilder _ModelConfigurationBuilder;
    protected readonly ISimulationApiService _ApiService;

    [ObservableProperty]
    private bool _DetailViewIsOpen;

    /// <summary>
    /// Set to true by every rebuild, so OnNavigation skips the initial load on later visits.
    /// </summary>
    [ObservableProperty]
    private bool _WasUpdated;

    [ObservableProperty]
    private bool _HasModels;

    [ObservableProperty]
    private SimulationModelInfo? _SelectedModel;

    [ObservableProperty]
    private ObservableCollection<SimulationModelInfo> _Models = new();

    /// <summary>
    /// Keyed by model id; the lists are built from the cache's templates in
    /// FetchAvailableModelTemplates.
    /// </summary>
    [ObservableProperty]
    private Dictionary<Guid, ObservableCollection<ModelConfiguration>> _ModelConfigTemplates = new();

    [ObservableProperty]
    private ObservableCollection<ModelConfiguration> _AvailableModelTemplatesForSelection = new();

    [ObservableProperty]
    private ModelConfiguration? _CurrentlySelectedModelTemplate;

    public SimulationModelsViewModel(ISimulationResourceCacheService resourceCacheService, ISimulationApiService apiService,
        ISettingsService settingsService, IClientCommunicationService communicationService, IModelConfigurationBuilder modelConfigurationBuilder) : base(apiService, settingsService, communicationService)
    {
        _ResourceCacheService = resourceCacheService;
        _ModelConfigurationBuilder = modelConfigurationBuilder;
        _ApiService = apiService;
    }

    #region API

    [RelayCommand]
    private async Task FetchAvailableModels()
    {
        var controller = await ShowIndeterminedProgressAsync("Please wait, fetching available models ..");

        var shouldContinue = await HandleManualApiUpdateRequest(controller);
        if (!shouldContinue)
        {
            return;
        }

        // On failure the method returns before the rebuild, so Models keeps its previous contents.
        var success = await _ResourceCacheService.UpdateModels();
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch models");
            return;
        }

        UpdateModelCollection();

        // The count covers only top-level models; variants sit inside their base model and are not
        // counted.
        controller.SetFinished(true,
            $"Updated models, found {Models.Count} simulation models");
    }

    #endregion

    #region Model configuration

    [RelayCommand]
    private async Task OpenConfigurationForSelectedModel()
    {
        var model = SelectedModel;

        if (model is null)
        {
            return;
        }

        await SwitchViewAsync<ModelConfigurationsViewModel>(model);
    }

    #endregion

    #region Details

    [RelayCommand]
    private void CloseDetails()
    {
        DetailViewIsOpen = false;
    }

    private void OpenDetails(SimulationModelInfo? modelInfo)
    {
        // A null model leaves the details pane in whatever state it was already in.
        if (modelInfo is null)
        {
            return;
        }

        DetailViewIsOpen = true;
    }

    #endregion

    #region Updating

    private void UpdateModelCollection()
    {
        // The collection is cleared and refilled rather than replaced, so bindings to Models keep
        // the same instance.
        Models.Clear();
        var rawModels = _ResourceCacheService.SimulationModels;

        // Example: base A with variants B and C, both having VariantBaseModelId A, gives { A: [B,
        // C] }.
        var variantsByBase = rawModels
            .Where(x => x.Value.IsVariant)
            .Select(x => x.Value)
            .GroupBy(x => x.VariantBaseModelId)
            .ToDictionary(x => x.Key, x => x.ToList());

        foreach (var (id, model) in rawModels)
        {
            // Variants are cleared first so that repeated rebuilds do not append the same variants
            // again.
            model.Variants.Clear();
            if (variantsByBase.TryGetValue(id, out var variants))
            {
                model.Variants.AddRange(variants);
            }

            model.HasVariants = model.Variants.Count > 0;

            // A variant appears only inside its base's Variants list, so a variant whose base id
            // is not in the cache is shown nowhere.
            if (model.IsVariant)
            {
                continue;
            }

            Models.Add(model);
        }

        WasUpdated = true;
        // False when the cache is empty or holds only variants.
        HasModels = Models.Count > 0;
        // Hook for subclasses, called after each rebuild finishes.
        OnCollectionUpdated();
    }

    protected virtual void OnCollectionUpdated()
    {
    }

    #endregion

    #region Config templates

    private async Task FetchAvailableModelTemplates()
    {
        var shouldContinue = await HandleManualApiUpdateRequest();
        if (!shouldContinue)
        {
            return;
        }

        // The dictionary is cleared before the update, so a failed fetch leaves it empty rather
        // than stale.
        ModelConfigTemplates.Clear();

        var success = await _ResourceCacheService.UpdateModelTemplates();
        if (!success)
        {
            await ShowErrorAsync("Failed to fetch configurations");
            return;
        }

        foreach (var (modelId, templates) in _ResourceCacheService.SimulationModelTemplates)
        {
            // Each raw template goes through the builder and null results are dropped; a model
            // without templates in the cache gets no key.
            ModelConfigTemplates[modelId] = new ObservableCollection<ModelConfiguration>(templates.Select(x => _ModelConfigurationBuilder.CreateModelConfiguration(x)).Where(x => x is not null));
        }
    }

    #endregion

    [RelayCommand]
    private void SelectModel(SimulationModelInfo? modelInfo)
    {
        SelectedModel = modelInfo;
    }

    [RelayCommand]
    private void SelectModelOpenDetails(SimulationModelInfo? modelInfo)
    {
        SelectedModel = modelInfo;

        // A null argument clears the selection but leaves the details pane unchanged.
        OpenDetails(modelInfo);
    }

    public override void OnAwayNavigation()
    {
    }

    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        // Once the collection has been built, returning to this view reloads neither models nor
        // templates.
        if (WasUpdated)
        {
            return;
        }

        // Uses the cache as it stands, with no model update call; templates are then fetched
        // through the cache service.
        UpdateModelCollection();

        await FetchAvailableModelTemplates();
    }

    public override string ViewModelTitle
    {
        get => "Simulation models";
    }
}
