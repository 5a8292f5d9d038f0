/*
 * Creates DefinitionConfigurationManager instances and caches them per simulation and
 * configuration id, so repeated requests share one manager. The Add, Delete and Update methods
 * push a single ModelConfiguration change into every cached manager of a simulation, matching
 * entries by InstanceId. Only managers obtained through GetConfigurationManager take part;
 * managers from the non-caching method are never reached.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Client.Library.Services;

public class ModelConfigurationStorageService : IModelConfigurationStorageService
{
    private readonly ISimulationResourceCacheService _SimulationResourceCacheService;
    private readonly IModelConfigurationBuilder _Builder;
    /// <summary>
    /// Outer key is SimulationInfo.SimulationId, inner key is
    /// SimulationConfigurationDto.SimulationConfigID. Entries live as long as this service
    /// instance.
    /// </summary>
    private readonly Dictionary<Guid, Dictionary<Guid, DefinitionConfigurationManager>> _CreatedStorages = new();

    public ModelConfigurationStorageService(ISimulationResourceCacheService simulationResourceCacheService,
        IModelConfigurationBuilder builder)
    {
        _SimulationResourceCacheService = simulationResourceCacheService;
        _Builder = builder;
    }

    /// <summary>
    /// Builds a fresh manager on every call and stores nothing, so later broadcast updates through
    /// the *AllManager methods do not affect it.
    /// </summary>
    public DefinitionConfigurationManager GetConfigurationManagerWithoutCaching(SimulationInfo simulationDefinition,
        SimulationConfigurationDto configuration)
    {
        DefinitionConfigurationManager storage = new(_SimulationResourceCacheService, _Builder,
            simulationDefinition, configuration);

        return storage;
    }

    public void ClearCachedManager(SimulationInfo simulationInfo)
    {
        Guid simulationId = simulationInfo.SimulationId;
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? managerCollection))
            return;
        // Empties the simulation's inner dictionary but keeps the outer entry. The next
        // GetConfigurationManager call for that simulation then builds and caches a new manager.
        managerCollection.Clear();
    }

    public DefinitionConfigurationManager GetConfigurationManager(SimulationInfo simulationDefinition,
        SimulationConfigurationDto configuration)
    {
        Guid simulationId = simulationDefinition.SimulationId;
        Guid configId = configuration.SimulationConfigID;

        // A cache hit returns the existing manager even if the configuration argument's contents
        // differ; only the two ids are compared.
        if (TryGetCachedStorage(simulationId, configId, out DefinitionConfigurationManager? storage))
            return storage;

        storage = new(_SimulationResourceCacheService, _Builder, simulationDefinition, configuration);

        CacheStorage(simulationId, configId, storage);
        return storage;
    }

    private bool TryGetCachedStorage(Guid simulationId, Guid configId,
        [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out DefinitionConfigurationManager? storage)
    {
        storage = null;
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? managerCollection))
            return false;

        if (!managerCollection.TryGetValue(configId, out DefinitionConfigurationManager? manager))
            return false;
        
        storage = manager;
        return true;
    }

    private void CacheStorage(Guid simulationId, Guid configId, DefinitionConfigurationManager storage)
    {
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? managerCollection))
        {
            managerCollection = new();
            _CreatedStorages[simulationId] = managerCollection;
        }

        // The indexer overwrites any manager already stored under the same configuration id.
        managerCollection[configId] = storage;
    }

    /// <summary>
    /// Returns false only when nothing is cached for the simulation. Otherwise it returns true
    /// whether or not any manager held a matching configuration.
    /// </summary>
    public bool DeleteConfigurationFromAllManager(Guid simulationId, ModelConfiguration configToRemove)
    {
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? configurationManagers))
            return false;

        foreach ((Guid _, DefinitionConfigurationManager? value) in configurationManagers)
        {
            if(value == null)
                continue;

            DefinitionConfigurationManager configurationManager = value;
            if (configurationManager.ModelConfigurations == null)
                continue;

            System.Collections.ObjectModel.ObservableCollection<ModelConfiguration> configurations = configurationManager.ModelConfigurations;
            // Matching is by InstanceId, and at most the first match is removed from each manager.
            ModelConfiguration? model = configurations.FirstOrDefault(x => x.InstanceId == configToRemove.InstanceId);
            if (model == null)
                continue;
            
            configurations.Remove(model);
        }

        return true;
    }

    public bool AddConfigurationToAllManager(Guid simulationId, ModelConfiguration configToAdd)
    {
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? configurationManagers))
            return false;

        foreach ((Guid _, DefinitionConfigurationManager? value) in configurationManagers)
        {
            if (value == null)
                continue;
            DefinitionConfigurationManager configurationManager = value;
            if (configurationManager.ModelConfigurations == null)
                continue;

            System.Collections.ObjectModel.ObservableCollection<ModelConfiguration> configurations = configurationManager.ModelConfigurations;
            ModelConfiguration? model = configurations.FirstOrDefault(x => x.InstanceId == configToAdd.InstanceId);
            // A manager that already holds a configuration with the same InstanceId is left alone,
            // which keeps duplicates out. Every other manager receives the same configToAdd object
            // reference.
            if (model != null)
                continue;

            configurations.Add(configToAdd);
        }

        return true;
    }

    public bool UpdateConfigurationInAllManager(Guid simulationId, ModelConfiguration configWithUpdates)
    {
        if (!_CreatedStorages.TryGetValue(simulationId, out Dictionary<Guid, DefinitionConfigurationManager>? configurationManagers))
            return false;

        foreach ((Guid _, DefinitionConfigurationManager value) in configurationManagers)
        {
            DefinitionConfigurationManager configurationManager = value;
            if (configurationManager.ModelConfigurations == null)
                continue;

            System.Collections.ObjectModel.ObservableCollection<ModelConfiguration> configurations = configurationManager.ModelConfigurations;
            ModelConfiguration? model = configurations.FirstOrDefault(x => x.InstanceId == configWithUpdates.InstanceId);
            if (model == null)
                continue;
            // The matching configuration in each manager is updated in place rather than replaced,
            // so existing references to it see the changes.
            model.UpdateModelProperties(configWithUpdates);
        }

        return true;
    }
}
