/*
 * Holds the client's current selection: a simulation, then one configuration of that simulation
 * together with a configuration manager obtained from the storage service. Selecting a simulation
 * clears any configuration, and a configuration is accepted only for the simulation already
 * selected, so a simulation must be selected before its configuration. Every change raises
 * StatusChanged plus a simulation or configuration event, and status changes of the client user
 * service are forwarded as StatusChanged. The held manager is cleaned up whenever it is replaced
 * or reset, and BuildDefinitionConfiguration turns its current state into a
 * SimulationConfigurationDto.
 */
using TorleLor.Client.Library.EventArguments;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using System;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Services;

public class UserStateService : IUserStateService
{
    private readonly IClientUserService _ClientUserService;
    private readonly IModelConfigurationStorageService _ModelConfigurationStorageService;

    public UserStateService(IClientUserService clientUserService, IModelConfigurationStorageService modelConfigurationStorageService)
    {
        _ClientUserService = clientUserService;
        _ModelConfigurationStorageService = modelConfigurationStorageService;
        // After this subscription, a status change of the user service reaches subscribers of this
        // class's StatusChanged.
        clientUserService.StatusChanged += ClientUserService_StatusChanged;
    }

    public event EventHandler? StatusChanged;
    public event EventHandler<SimulationSelectionEventArgs>? ActiveSimulationChanged;
    public event EventHandler<SimulationSelectionEventArgs>? ActiveConfigurationChanged;
    public bool IsUserLoggedIn => _ClientUserService.IsUserLoggedIn;
    public ClientUser? CurrentUser => _ClientUserService.CurrentUser;

    public bool IsSimulationSelected { get; private set; }
    public Guid SelectedSimulationId { get; private set; } = Guid.Empty;
    public SimulationInfo? SelectedSimulation { get; private set; }

    public bool IsConfigurationSelected { get; private set; }
    public Guid ConfigurationId { get; private set; }
    public string ConfigurationIdentifier { get; private set; } = string.Empty;
    public SimulationConfigurationDto? Configuration { get; private set; }
    public IDefinitionConfigurationManager? ConfigurationStorage { get; private set; }
    
    public void SelectActiveSimulation(SimulationInfo simulation)
    {
        // Reselecting the same simulation is ignored, so the current configuration survives. An ID
        // equal to Guid.Empty while nothing is selected still passes and gets selected.
        if (simulation.SimulationId == SelectedSimulationId && SelectedSimulation != null) return;
        SelectedSimulation = simulation;
        SelectedSimulationId = simulation.SimulationId;
        IsSimulationSelected = true;
        // ResetActiveConfiguration raises its own events. One call here therefore yields
        // StatusChanged, then a configuration event with a null configuration, then a second
        // StatusChanged, then the simulation event.
        ResetActiveConfiguration();
        RaiseStatusChanged();
        RaiseSimulationChanged(SelectedSimulation);
    }
    
    public void SelectActiveConfigurationForSimulation(SimulationInfo simulation, SimulationConfigurationDto configurationDto)
    {
        var selectedSimulation = simulation.SimulationId;
        // A configuration for any simulation other than the selected one is silently ignored, and
        // no event is raised.
        if (SelectedSimulationId != selectedSimulation) return;
        ConfigurationIdentifier = configurationDto.Identifier;
        Configuration = configurationDto;
        ConfigurationId = configurationDto.SimulationConfigID;
        // A fresh manager is fetched on every selection, and the previous one is cleaned up
        // first.
        ConfigurationStorage?.CleanUp();
        ConfigurationStorage = _ModelConfigurationStorageService.GetConfigurationManagerWithoutCaching(simulation, configurationDto);
        IsConfigurationSelected = true;
        RaiseStatusChanged();
        // SelectedSimulation is passed instead of the argument; after the ID check above, both
        // carry the same ID.
        RaiseConfigurationChanged(SelectedSimulation, configurationDto);
    }
    
    public void ResetActiveSimulation()
    {
        // The simulation is cleared before ResetActiveConfiguration runs, so the configuration
        // event it raises carries a null simulation.
        SelectedSimulation = null;
        SelectedSimulationId = Guid.Empty;
        IsSimulationSelected = false;
        ResetActiveConfiguration();
        RaiseStatusChanged();
        RaiseSimulationChanged(SelectedSimulation);
    }
    
    public void ResetActiveConfiguration()
    {
        ConfigurationIdentifier = string.Empty;
        Configuration = null;
        ConfigurationId = Guid.Empty;
        // A second reset in a row skips CleanUp because the field is already null by then.
        ConfigurationStorage?.CleanUp();
        ConfigurationStorage = null;
        IsConfigurationSelected = false;
        RaiseStatusChanged();
        RaiseConfigurationChanged(SelectedSimulation, null);
    }
    
    /// <summary>
    /// Returns null unless a simulation and a configuration are both selected and a manager exists.
    /// The model configurations, coordinate, times and default flag are all read from the manager,
    /// so edits held there are included, while the simulation ID, configuration ID and identifier
    /// come from the selection.
    /// </summary>
    public SimulationConfigurationDto? BuildDefinitionConfiguration()
    {
        if (!IsSimulationSelected) return null;
        if (!IsConfigurationSelected) return null;
        var configStorage = ConfigurationStorage;
        if (configStorage == null) return null;
        var configurations = configStorage.BuildModelConfigurations();
        var configDto = new SimulationConfigurationDto(
            SelectedSimulationId,
            ConfigurationId,
            ConfigurationIdentifier,
            configurations,
            configStorage.GeoCoordinate.ToDto(),
            configStorage.SimulationStartTime,
            configStorage.SimulationEndTime,
            configStorage.IsDefault);
        return configDto;
    }
    
    
    /// <summary>
    /// Works the same as the overload above, except that the configuration ID and identifier come
    /// from the arguments; the selection itself is not changed.
    /// </summary>
    public SimulationConfigurationDto? BuildDefinitionConfiguration(Guid configId, string identifier)
    {
        if (!IsSimulationSelected) return null;
        if (!IsConfigurationSelected) return null;
        var configStorage = ConfigurationStorage;
        if (configStorage == null) return null;
        var configurations = configStorage.BuildModelConfigurations();
        var configDto = new SimulationConfigurationDto(
            SelectedSimulationId,
            configId,
            identifier,
            configurations,
            configStorage.GeoCoordinate.ToDto(),
            configStorage.SimulationStartTime,
            configStorage.SimulationEndTime,
            configStorage.IsDefault);
        return configDto;
    }

    private void ClientUserService_StatusChanged(object? sender, EventArgs e)
    {
        RaiseStatusChanged();
    }

    /// <summary>
    /// Only an update whose ID and identifier both match the active configuration is passed to the
    /// manager, and the identifier comparison is ordinal and case-sensitive. Any other update is
    /// ignored, and no event is raised.
    /// </summary>
    public void UpdateCurrentConfiguration(SimulationConfigurationDto definitionConfiguration)
    {
        var selectedSim = SelectedSimulation;
        if (selectedSim == null) return;
        var configIdentifier = definitionConfiguration.Identifier;
        var configId = definitionConfiguration.SimulationConfigID;
        if (!configId.Equals(ConfigurationId)) return;
        if (!configIdentifier.Equals(ConfigurationIdentifier)) return;
        ConfigurationStorage?.SynchronizeConfigurationItems(definitionConfiguration);
    }
    private void RaiseStatusChanged()
    {
        StatusChanged?.Invoke(this, EventArgs.Empty);
    }

    private void RaiseSimulationChanged(SimulationInfo? simulation)
    {
        ActiveSimulationChanged?.Invoke(this, new SimulationSelectionEventArgs(simulation));
    }
    
    private void RaiseConfigurationChanged(SimulationInfo? simulation, SimulationConfigurationDto? configuration)
    {
        ActiveConfigurationChanged?.Invoke(this, new SimulationSelectionEventArgs(simulation, configuration));
    }
}
