/*
 * Lets the user pick, create, copy and delete the saved configurations of one simulation
 * definition. OnNavigation works out a definition id from the navigation payload or from the user
 * state and looks it up in the resource cache. It then fills SimulationConfigurations, either from
 * the payload or from the definition-configuration service. Each command changes configurations
 * through that service and then reloads the list. When details are on and a configuration is
 * selected, its model configurations are loaded into ModelConfigurations, and a version counter
 * throws away results from older loads.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.EventArguments;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Shared.DTO;
using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels;

public partial class ConfigurationManagerViewModel : SimulationClientBaseViewModel
{
    private readonly IUserStateService _UserStateService;
    private readonly ISimulationResourceCacheService _ResourceCacheService;
    private readonly IDefinitionConfigurationService _DefinitionConfigurationService;
    private readonly IModelConfigurationStorageService _ModelConfigurationStorageService;

    /// <summary>
    /// Set only by OnNavigation; the create, delete-all and activate commands return early while it
    /// is null.
    /// </summary>
    [ObservableProperty]
    private SimulationInfo? _CurrentDefinition;


    /// <summary>
    /// A change here also raises DetailsAreVisible and, through OnSelectedConfigurationChanged, may
    /// start a details load.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DetailsAreVisible))]
    private SimulationConfigurationDto? _SelectedConfiguration;

    /// <summary>
    /// Mirrors the user state service's active configuration; it is set in the constructor and
    /// again in UserStateService_ActiveConfigurationChanged.
    /// </summary>
    [ObservableProperty]
    private SimulationConfigurationDto? _UserStateConfiguration;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(DetailsAreVisible))]
    private bool _ShowDetails = false;

    [ObservableProperty]
    private ModelConfiguration? _SelectedModelConfiguration;

    [ObservableProperty]
    private ObservableCollection<SimulationConfigurationDto> _SimulationConfigurations = new();

    [ObservableProperty]
    private ObservableCollection<ModelConfiguration> _ModelConfigurations = new();

    /// <summary>
    /// Read by IsConfigurationVisible; each change calls the OnConfigurationsUpdated hook so a
    /// subclass can reapply its filtering.
    /// </summary>
    [ObservableProperty]
    private string _StringFilter = string.Empty;

    public ConfigurationManagerViewModel(IConfigurationManagerServiceManager serviceManager) : base(serviceManager)
    {
        _UserStateService = serviceManager.UserStateService;
        _ResourceCacheService = serviceManager.ResourceCacheService;
        _DefinitionConfigurationService = serviceManager.DefinitionConfigurationService;
        _ModelConfigurationStorageService = serviceManager.ModelConfigurationStorageService;
        UserStateConfiguration = _UserStateService.Configuration;
        // UserStateConfiguration then follows each active-configuration change that the service
        // reports.
        _UserStateService.ActiveConfigurationChanged += UserStateService_ActiveConfigurationChanged;
    }

    #region Event handling
    private void UserStateService_ActiveConfigurationChanged(object? sender, SimulationSelectionEventArgs e) => UserStateConfiguration = _UserStateService.Configuration;

    /// <summary>
    /// Needs both flags, so ShowDetails true with no selection still gives false.
    /// </summary>
    public bool DetailsAreVisible => ShowDetails && SelectedConfiguration != null;
    protected virtual void OnConfigurationsUpdated() { }
    #endregion

    #region ISimulationClientNavigationClient

    public override string ViewModelTitle => "Select configuration";

    /// <summary>
    /// The payload type checks are separate ifs, so the last matching check sets simulationGuid. A
    /// payload of any other type leaves it as Guid.Empty.
    /// </summary>
    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        Guid simulationGuid = Guid.Empty;
        Guid simulationDefinitionId;

        // Goes false only when the payload already carries its configuration list, which skips the
        // service fetch at the end.
        bool updateConfigurations = true;

        if( payload != null)
        {
            if (payload is SimulationDefinitionDTO dto)
                simulationGuid = dto.ID;
            if (payload is SimulationInfo info)
                simulationGuid = info.SimulationId;
            // A bare Guid payload is used directly as the definition id.
            if (payload is Guid)
            {
                simulationDefinitionId = (Guid) payload;
                simulationGuid = simulationDefinitionId;
            }
            if(payload is DefinitionAndConfigurations container)
            {
                simulationGuid = container.SimulationDefinition.SimulationId;
                // Passing true clears the old list before the payload's configurations are added.
                UpdateAvailableSimulationConfigurations(container.Configs, true);
                updateConfigurations = false;
            }
        }
        else
        {
            // With no payload, the definition currently selected in the user state is used.
            simulationGuid = _UserStateService.SelectedSimulationId;
        }

        // Both an empty id and an id missing from the cache show an error and leave the screen, so
        // CurrentDefinition keeps its earlier value.
        if (simulationGuid == Guid.Empty || !_ResourceCacheService.SimulationDefinitions.TryGetValue(simulationGuid, out SimulationInfo? simulationInfo))
        {
            await base.ShowErrorAsync("Failed to load definition");
            base.NavigateBack();
            return;
        }

        CurrentDefinition = simulationInfo;
        if(updateConfigurations)
            await UpdateConfigurationSettings(simulationInfo); 
    }

    private async Task UpdateConfigurationSettings(SimulationInfo value) => await FetchAvailableConfigurations(value);

    #endregion


    [RelayCommand]
    private async Task CreateNewEmptyConfiguration()
    {
        var currentDefinition = CurrentDefinition;
        // A false result from MakeSureConfigIsSaved ends the command before the user is asked for
        // an identifier.
        if (currentDefinition is null || !await _DefinitionConfigurationService.MakeSureConfigIsSaved())
            return;

        var dialogResult = await Dialogs.SendUserInputRequest("Please input an identifier for the new configuration.", "Input config identifier");
        // Only the first alternative of the dialog result carries an identifier. Any other result,
        // or an identifier already used for this definition, ends the command without creating
        // anything.
        if (!dialogResult.TryPickT0(out var identifier, out _) || await _DefinitionConfigurationService.DoesConfigurationWithIdentifierExist(currentDefinition.SimulationId, identifier))
            return;

        // The new configuration holds no model configurations; it becomes the active one and is
        // saved from the user state.
        _UserStateService.SelectActiveConfigurationForSimulation(currentDefinition, new SimulationConfigurationDto(currentDefinition.SimulationId, Guid.NewGuid(), identifier, [], null, null, null, false));
        await _DefinitionConfigurationService.SaveUserStateConfiguration();
        await UpdateAvailableSimulationConfigurations(currentDefinition.SimulationId);
    }

    [RelayCommand]
    private async Task CreateCopy(SimulationConfigurationDto? configuration)
    {
        if (configuration is null)
            return;

        Guid definitionId = configuration.SimulationID;
        Guid configurationId = configuration.SimulationConfigID;

        // Copy and reload use the configuration's own SimulationID, not CurrentDefinition.
        await _DefinitionConfigurationService.CopyConfiguration(definitionId, configurationId);

        await UpdateAvailableSimulationConfigurations(definitionId);
    }

    [RelayCommand]
    private async Task DeleteConfiguration(SimulationConfigurationDto? configuration)
    {
        if (configuration is null)
            return;

        Guid definitionId = configuration.SimulationID;
        Guid configurationId = configuration.SimulationConfigID;

        await _DefinitionConfigurationService.DeleteConfiguration(definitionId, configurationId);

        await UpdateAvailableSimulationConfigurations(definitionId);
    }

    [RelayCommand]
    private async Task DeleteAllConfigurations() 
    {
        // Delete-all works on the definition shown on this screen (CurrentDefinition).
        var currentDefinition = CurrentDefinition;
        if (currentDefinition is null)
            return;
        var definitionId = currentDefinition.SimulationId;
        await _DefinitionConfigurationService.DeleteAllConfigurations(definitionId);
        await UpdateAvailableSimulationConfigurations(definitionId);
    }

    [RelayCommand]
    private async Task FetchAvailableConfigurations(SimulationInfo? simulationInfo)
    {
        if (simulationInfo is null)
            return;

        // A false result from HandleManualApiUpdateRequest stops the refresh and leaves the
        // current list as it is.
        bool shouldContinue = await HandleManualApiUpdateRequest();
        if (!shouldContinue) 
            return;

        // The list is cleared here, so the reload below passes false to avoid clearing it a second
        // time.
        SimulationConfigurations.Clear();
        await UpdateAvailableSimulationConfigurations(simulationInfo.SimulationId, false);
    }

    [RelayCommand]
    private async Task SetActiveConfiguration(SimulationConfigurationDto? dto)
    {
        if (dto is null)
            return;
        var currentDefinition = CurrentDefinition;
        if (currentDefinition is null)
            return;

        // Activation is refused unless MakeSureConfigIsSaved returns true; after it succeeds the
        // user is told and the screen navigates back.
        bool shouldContinue = await _DefinitionConfigurationService.MakeSureConfigIsSaved();
        if (!shouldContinue)
            return;

        _UserStateService.SelectActiveConfigurationForSimulation(currentDefinition, dto);
        await ShowInformationAsync("Active configuration has been set to: " + dto.Identifier);
        base.NavigateBack();
    }

    /// <summary>
    /// Fetches the configurations for the definition and hands them to the list overload, which
    /// appends them without clearing again.
    /// </summary>
    private async Task UpdateAvailableSimulationConfigurations(Guid simulationId, bool clearCollection = true)
    {
        if (clearCollection)
            SimulationConfigurations.Clear();

        List<SimulationConfigurationDto> result = await _DefinitionConfigurationService.GetConfigurations(simulationId);

        UpdateAvailableSimulationConfigurations(result);
    }

    /// <summary>
    /// Appends items in their given order and does not filter duplicates, so callers clear first
    /// when they replace the list.
    /// </summary>
    private void UpdateAvailableSimulationConfigurations(List<SimulationConfigurationDto> configs, bool clearCollection = false)
    {
        if (clearCollection)
            SimulationConfigurations.Clear();
        foreach (SimulationConfigurationDto x  in configs)
        {
            SimulationConfigurations.Add(x);
        }
    }
    
    /// <summary>
    /// Items that are not SimulationConfigurationDto are hidden, and a blank filter shows
    /// everything. Otherwise the match is a substring test that ignores case, so the filter "Base"
    /// matches the identifier "my-baseline".
    /// </summary>
    protected bool IsConfigurationVisible(object item)
    {
        if (item is not SimulationConfigurationDto dto)
            return false;

        string? conditionValue = StringFilter;

        if(string.IsNullOrWhiteSpace(conditionValue))
            return true;

        return dto.Identifier.Contains(conditionValue.ToLowerInvariant(), StringComparison.InvariantCultureIgnoreCase);
    }
    
    
    /// <summary>
    /// Runs a load only when details are switched on and a configuration is selected.
    /// </summary>
    private async Task ShowDetailsIfPropertiesSet()
    {
        if (!ShowDetails)
            return;
        var configuration = SelectedConfiguration;
        if (configuration is null)
            return;

        await UpdateDetails(configuration);
    }

    /// <summary>
    /// Raised by one at the start of every UpdateDetails call, so only the newest load may write
    /// ModelConfigurations.
    /// </summary>
    private int _DetailsLoadVersion;

    private async Task UpdateDetails(SimulationConfigurationDto configuration)
    {
        // Say load A takes version 1 and load B then takes version 2. If A finishes last, it
        // compares 1 with 2 and returns without touching the list.
        int version = ++_DetailsLoadVersion;
        var definition = CurrentDefinition;
        if (definition is null)
            return;

        // The storage call runs on the thread pool; the version check after the await drops
        // results that a newer load has already replaced.
        DefinitionConfigurationManager manager = await Task.Run(() => _ModelConfigurationStorageService.GetConfigurationManagerWithoutCaching(definition, configuration));
        if (version != _DetailsLoadVersion)
            return;
        // The collection instance is kept and its contents replaced, so existing bindings stay
        // attached.
        ModelConfigurations.Clear();
        ModelConfigurations.AddRange(manager.ModelConfigurations);
    }

    #region Property change methods
    /// <summary>
    /// Changes to the selection and to ShowDetails both go through ShowDetailsIfPropertiesSet, so
    /// either order of setting them starts the load.
    /// </summary>
    async partial void OnSelectedConfigurationChanged(SimulationConfigurationDto? value) => await ShowDetailsIfPropertiesSet();
    partial void OnStringFilterChanged(string value) => OnConfigurationsUpdated();
    async partial void OnShowDetailsChanged(bool value) => await ShowDetailsIfPropertiesSet();
    #endregion
}
