using System;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Interfaces.Services
{
    //This service will hold the Configuration Managers in memory during application runtime
    public interface IModelConfigurationStorageService
    {
        //This will get the ConfigurationManger used for the selected model
        DefinitionConfigurationManager GetConfigurationManager(SimulationInfo simulationDefinition, SimulationConfigurationDto configuration);

        //This function will clear the manager for the selected Simulation.
        //This is necessary when the bindings have changed
        void ClearCachedManager(SimulationInfo simulationInfo);


        /// <summary>
        /// These three keep every cached manager of a simulation in step, so a change made through
        /// one manager is seen by the others.
        /// </summary>
        bool DeleteConfigurationFromAllManager(Guid simulationId, ModelConfiguration configToRemove);
        bool AddConfigurationToAllManager(Guid simulationId, ModelConfiguration configToAdd);
        /// <summary>
        /// Returns false when the change could not be applied to the cached managers.
        /// </summary>
        bool UpdateConfigurationInAllManager(Guid simulationId, ModelConfiguration configWithUpdates);

        //Creates a new uncached ConfigurationManager
        DefinitionConfigurationManager GetConfigurationManagerWithoutCaching(SimulationInfo simulationDefinition,
            SimulationConfigurationDto configuration);
    }
}
