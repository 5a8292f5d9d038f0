using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Interfaces.Services;

public interface IDefinitionConfigurationService
{
    /// <summary>
    /// Lets callers check that an identifier is free within one simulation before saving a
    /// configuration under it.
    /// </summary>
    Task<bool> DoesConfigurationWithIdentifierExist(Guid simulationId, string identifier);
    Task<SimulationConfigurationDto?> GetConfiguration(Guid simulationId, Guid configId);
    Task<List<SimulationConfigurationDto>> GetConfigurations(Guid simulationId);

    //Update and save currently selected configuration with new asset data
    Task<bool> SaveUserStateConfiguration();

    //Add currently selected configuration as a new config for that
    Task<bool> SaveUserStateConfigurationAsNewConfiguration();

    /// <summary>
    /// Copies within one definition; the result tells whether the copy was stored.
    /// </summary>
    Task<bool> CopyConfiguration(Guid definitionId, Guid configurationId);

    //Info Triggers a Configuration Changed Event
    Task<bool> SwitchToDefaultConfiguration();

    //This will remove all configurations, save the empty list to storage then add a default empty configuration per model
    Task<bool> DeleteAllConfigurations(Guid definitionId, bool askForConfirmation = true);

    /// <summary>
    /// With askForConfirmation set to false the delete goes ahead without asking the user.
    /// </summary>
    Task<bool> DeleteConfiguration(Guid definitionId, Guid configId, bool askForConfirmation = true);

    //Ensures that the current configuration has been saved or save it otherwise
    Task<bool> MakeSureConfigIsSaved();
}
