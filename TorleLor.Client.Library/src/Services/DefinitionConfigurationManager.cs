/*
 * Keeps an observable set of model configurations for one simulation, with no two sharing an
 * InstanceId, built from a configuration DTO, and turns it back into DTOs for saving. The
 * constructor copies dates, location and the default flag from the DTO, then fills the set through
 * the model configuration builder. ModelConfigurations (for binding) and _ModelsByName (for
 * lookup) are shared state that AddConfiguration and RemoveConfiguration change together.
 * SynchronizeConfigurationItems merges a newer DTO in place: matching items are updated, absent
 * ones removed and new ones added. Unsaved changes are read and reset through ValueHasChanged
 * flags on each model's parameters and monitors.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;

namespace TorleLor.Client.Library.Services;

public partial class DefinitionConfigurationManager : ObservableObject, IDefinitionConfigurationManager
{
      ///<inheritdoc/>
    public SimulationInfo SimulationDefinition { get; }

      ///<inheritdoc/>
    public SimulationConfigurationDto Configuration { get; }

    public ObservableCollection<ModelConfiguration> ModelConfigurations { get; }
    
    /// <summary>
    /// Keyed by InstanceId and kept in step with ModelConfigurations, so lookups and duplicate
    /// checks need no scan of the collection.
    /// </summary>
    private readonly Dictionary<string, ModelConfiguration> _ModelsByName = new ();
    private readonly IModelConfigurationBuilder _ModelConfigurationBuilder;

    [ObservableProperty]
    private DateTime _SimulationStartTime;
    
    [ObservableProperty]
    private DateTime _SimulationEndTime;

    [ObservableProperty]
    private bool _IsDefault;
    
    [ObservableProperty]
    private GeoCoordinate _GeoCoordinate;

    public DefinitionConfigurationManager(
                            ISimulationResourceCacheService simulationResourceCacheService,
                            IModelConfigurationBuilder modelConfigurationBuilder,
                            SimulationInfo simulationDefinition,
                            SimulationConfigurationDto configuration
                            )
    {
        _ModelConfigurationBuilder = modelConfigurationBuilder;
        SimulationDefinition = simulationDefinition;
        Configuration = configuration;

        ModelConfigurations = new ObservableCollection<ModelConfiguration>();
        // Missing dates fall back to now for the end and one month before the end for the start,
        // so the start precedes the end when neither is given.
        SimulationEndTime = configuration.EndDate ?? DateTime.Now;
        SimulationStartTime = configuration.StartDate ?? SimulationEndTime.AddMonths(-1);
        GeoCoordinate = GeoCoordinateMapper.FromDTO(configuration.GeoCoordinate);
        IsDefault = configuration.IsDefault;

        UpdateAvailableModelConfigurations(configuration);
    }

    #region Configuration Management

    /// <summary>
    /// Passing false keeps current items and only appends; builder results whose InstanceId is
    /// already present are skipped by AddConfiguration.
    /// </summary>
    private void UpdateAvailableModelConfigurations(SimulationConfigurationDto dto, bool clearCollection = true)
    {
        if (clearCollection)
        {
            ModelConfigurations.Clear();
            _ModelsByName.Clear();
        }
            

        List<ModelConfiguration> modelConfigs = _ModelConfigurationBuilder.CreateModelConfigurations(dto);

        foreach (var configuration in modelConfigs)
        {
            AddConfiguration(configuration);
        }
    }

    public void SynchronizeConfigurationItems(SimulationConfigurationDto dto)
    {
        // Unlike the constructor, a missing date here leaves the current value unchanged instead
        // of applying a fallback.
        if (dto.StartDate.HasValue)
            SimulationStartTime = dto.StartDate.Value;
        if (dto.EndDate.HasValue)
            SimulationEndTime = dto.EndDate.Value;

        var updateCollection = _ModelConfigurationBuilder.CreateModelConfigurations(dto);
        // ToDictionary throws if the builder returns two configurations with the same InstanceId.
        var updateByName = updateCollection.ToDictionary(x => x.InstanceId);

        // Both lists are computed before anything is changed, because LookForItemsToRemove
        // enumerates ModelConfigurations, which cannot be modified during enumeration.
        var itemsToAdd = LookForItemsToAdd(updateByName);
        var itemsToRemove = LookForItemsToRemove(updateByName);

        // Removals run before additions, so a model that is gone from the new DTO leaves the
        // collection before any new item is added.
        foreach (var item in itemsToRemove)
            RemoveConfiguration(item);

        foreach (var item in itemsToAdd)
            AddConfiguration(item);
    }

    /// <summary>
    /// Has a side effect: every incoming item whose InstanceId already exists updates the current
    /// instance in place, keeping its object identity, and only unknown items are returned.
    /// </summary>
    private List<ModelConfiguration> LookForItemsToAdd(Dictionary<string, ModelConfiguration> updateCollection)
    {
        var result = new List<ModelConfiguration>();

        foreach (var (name, updateConfig) in updateCollection)
        {
            if(TryFindConfiguration(name, out var currentConfig))
            {
                currentConfig.UpdateModelProperties(updateConfig);
            }
            else
            {
                result.Add(updateConfig);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns current items whose InstanceId is absent from the incoming set; with an empty update
    /// every current item is returned.
    /// </summary>
    private List<ModelConfiguration> LookForItemsToRemove(Dictionary<string, ModelConfiguration> updateCollection)
    {
        var result = new List<ModelConfiguration>();

        foreach (var currentConfig in ModelConfigurations)
        {
            var name = currentConfig.InstanceId;

            if (updateCollection.ContainsKey(name))
            {
                continue;
            }
            else
            {
                result.Add(currentConfig);
            }
        }

        return result;
    }

    #endregion

    #region BuildConfiguration

    public List<ModelConfigurationDto> BuildModelConfigurations()
    {
        var modelConfigurations = new List<ModelConfigurationDto>();

        foreach (var modelConfiguration in ModelConfigurations)
        {
            // A fresh Guid is generated per item on each call, so two calls yield different
            // identifiers for the same model.
            var modelConfigDto = ModelConfigurationMapper.ToDto(
                                        modelConfiguration, 
                                        Guid.NewGuid(),
                                        includeMetaData: false,
                                        isModifiable: true            //Only save the change
                                        );

            modelConfigurations.Add(modelConfigDto);
        }

        return modelConfigurations;
    }

    #endregion

    /// <summary>
    /// When the name is unknown, configuration is null and false is returned.
    /// </summary>
    public bool TryFindConfiguration(string name, [NotNullWhen(true)] out ModelConfiguration? configuration)
    {
        _ModelsByName.TryGetValue(name, out configuration);
        return configuration != null;
    }

    public bool AddConfiguration(ModelConfiguration configToAdd)
    {
        var name = configToAdd.InstanceId;

        // A duplicate InstanceId returns false and leaves both collections untouched.
        if (_ModelsByName.ContainsKey(name))
            return false;

        _ModelsByName.Add(name, configToAdd);
        ModelConfigurations.Add(configToAdd);

        return true;
    }

    public bool RemoveConfiguration(ModelConfiguration configToRemove)
    {
        var name = configToRemove.InstanceId;

        // Removes the stored instance found by InstanceId, so a different object carrying the same
        // InstanceId still removes the stored one.
        if(!_ModelsByName.TryGetValue(name, out var ModelConfiguration))
            return false;

        _ModelsByName.Remove(name);
        ModelConfigurations.Remove(ModelConfiguration);

        return true;
    }

    /// <summary>
    /// Only clears the change flags; parameter and monitor values themselves are not restored here.
    /// </summary>
    public void RevertUnsavedChanges()
    {
        foreach (var model in ModelConfigurations)
        {
            foreach (var parameter in model.ConfigurationParameter)
            {
                parameter.ValueHasChanged = false;
            }

            foreach (var monitor in model.PropertyMonitors)
            {
                monitor.ValueHasChanged = false;
            }
        }
    }

    /// <summary>
    /// Stops at the first changed parameter or monitor found; with no models it returns false.
    /// </summary>
    public bool HasUnsavedChanges()
    {
        foreach (var model in ModelConfigurations)
        {
            foreach (var parameter in model.ConfigurationParameter)
            {
                if (parameter.ValueHasChanged)
                    return true;
            }

            foreach (var monitor in model.PropertyMonitors)
            {
                if (monitor.ValueHasChanged)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Empties both collections together; dates, location and the default flag keep their values.
    /// </summary>
    public void CleanUp()
    {
        _ModelsByName.Clear();
        ModelConfigurations.Clear();
    }

}
