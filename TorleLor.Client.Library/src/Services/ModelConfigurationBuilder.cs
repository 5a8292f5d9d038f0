/*
 * Turns the simulation configuration DTOs received by the client into ModelConfiguration objects
 * that carry typed configuration and monitor parameters. CreateModelConfigurations passes each
 * model DTO to CreateModelConfiguration. That method looks up the model info in the resource
 * cache, then builds configuration parameters (static entries, then ranged ones) and monitor
 * parameters and adds them in sorted order. CreateConfigurationParameterBasedOnType picks each
 * configuration parameter's concrete class from its CLR type. Values that arrive as JsonElement
 * are converted to that type before being set. The resource cache is used for model lookups and,
 * together with the communication service, is handed to data-source parameters.
 */
using SiMon_Common.DataStructures;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;

namespace TorleLor.Client.Library.Services;

/// <summary>
/// Provides methods to create and update model configurations and their properties.
/// </summary>
public class ModelConfigurationBuilder : IModelConfigurationBuilder
{
    /// <summary>
    /// Used to look up SimulationModelInfo by model id and passed into every
    /// DataSourceConfigurationParameter this builder creates.
    /// </summary>
    private readonly ISimulationResourceCacheService _ResourceCacheService;
    /// <summary>
    /// Only read when a data-source parameter is created, which receives it in its constructor.
    /// </summary>
    private readonly IClientCommunicationService _CommunicationService;

    public ModelConfigurationBuilder(ISimulationResourceCacheService resourceCacheService, IClientCommunicationService commService)
    {
        _ResourceCacheService = resourceCacheService;
        _CommunicationService = commService;
    }

    /// <summary>
    /// Creates a list of <see cref="ModelConfiguration"/> instances from a <see cref="SimulationConfigurationDto"/>.
    /// </summary>
    /// <param name="dto">The simulation configuration DTO.</param>
    /// <returns>A list of <see cref="ModelConfiguration"/> instances.</returns>
    public List<ModelConfiguration> CreateModelConfigurations(SimulationConfigurationDto dto)
    {
        // A null DTO or a null Configurations list yields an empty list rather than an exception.
        List<ModelConfiguration> list = new();
        if (dto == null || dto.Configurations == null)
            return list;

        List<ModelConfigurationDto> modelConfigurationDtos = dto.Configurations;
        foreach (ModelConfigurationDto configurationDto in modelConfigurationDtos)
        {
            // Configurations built here always include both configuration and monitor parameters,
            // in the order of the DTO list.
            ModelConfiguration modelConfiguration = CreateModelConfiguration(configurationDto, true, true);
            list.Add(modelConfiguration);
        }

        return list;
    }

    public ModelConfiguration CreateModelConfiguration(ModelConfigurationDto dto, bool includeConfigParams = true, bool includeMonitorParams = true)
    {
        Guid modelId = dto.ModelID;
        // A missing model only logs a warning; construction continues and Info is left null,
        // because TryGetValue sets the out value to its default on failure.
        if (!_ResourceCacheService.SimulationModels.TryGetValue(modelId, out SimulationModelInfo? model))
        {
            Trace.TraceWarning($"Found no model with id '{modelId}'");
        }

        string instanceId = dto.ModelIdentifier;
        ModelConfiguration modelConfiguration = new()
        {
            InstanceId = instanceId,
            DisplayName = dto.ModelDisplayName,
            Info = model,
            Id = dto.ModelConfigID,
            IsDefault = dto.IsDefault,
            IsModifiable = dto.IsModifiable
        };
        // Callers can skip either parameter group. The corresponding collection then keeps
        // whatever the ModelConfiguration instance starts with.
        if (includeConfigParams)
        {
            List<ConfigurationParameter> parameters = CreateConfigurationProperties(dto);
            // The final order is by PropertyType, then Name. For example, entries (A,"b"),
            // (B,"a"), (A,"a") come out as (A,"a"), (A,"b"), (B,"a"). LINQ ordering is stable, so
            // on full ties static entries stay ahead of ranged ones.
            IEnumerable<ConfigurationParameter> orderedParameters = OrderParametersByTypeAndName(parameters);
            modelConfiguration.ConfigurationParameter.AddRange(orderedParameters);
        }

        if (includeMonitorParams)
        {
            List<MonitorParameter> monitors = CreateMonitorProperties(dto);
            IEnumerable<MonitorParameter> orderedMonitors = OrderMonitorParameter(monitors);
            modelConfiguration.PropertyMonitors.AddRange(orderedMonitors);
        }

        return modelConfiguration;
    }

    /// <summary>
    /// Builds a configuration from bare properties with no model-configuration envelope. It has no
    /// display name, default or modifiable flags, and no monitor parameters.
    /// </summary>
    public ModelConfiguration CreateModelConfiguration(ModelConfigurationPropertiesDto dto)
    {
        Guid modelId = dto.ModelID;
        if (!_ResourceCacheService.SimulationModels.TryGetValue(modelId, out SimulationModelInfo? model))
        {
            Trace.TraceWarning($"Found no model with id '{modelId}'");
        }

        // InstanceId is empty and Id is a fresh Guid, so two calls with the same DTO produce
        // configurations with different Ids.
        ModelConfiguration modelConfiguration = new()
        {
            InstanceId = string.Empty,
            Info = model,
            Id = Guid.NewGuid()
        };

        List<ConfigurationParameter> parameters = CreateConfigurationProperties(dto);
        IEnumerable<ConfigurationParameter> orderedParameters = OrderParametersByTypeAndName(parameters);
        modelConfiguration.ConfigurationParameter.AddRange(orderedParameters);

        return modelConfiguration;
    }

    /// <summary>
    /// Orders configuration parameters by their type and name.
    /// </summary>
    /// <param name="parameters">The configuration parameters to order.</param>
    /// <returns>An ordered enumerable of <see cref="ConfigurationParameter"/>.</returns>
    private static IEnumerable<ConfigurationParameter> OrderParametersByTypeAndName(IEnumerable<ConfigurationParameter> parameters)
        => parameters.OrderBy(x => x.PropertyType).ThenBy(x => x.Name);

    /// <summary>
    /// Orders monitor parameters by their name.
    /// </summary>
    /// <param name="parameters">The monitor parameters to order.</param>
    /// <returns>An ordered enumerable of <see cref="MonitorParameter"/>.</returns>
    private static IEnumerable<MonitorParameter> OrderMonitorParameter(IEnumerable<MonitorParameter> parameters)
             => parameters.OrderBy(x => x.Name);

    /// <summary>
    /// Creates a list of <see cref="ConfigurationParameter"/> from a <see cref="ModelConfigurationDto"/>.
    /// </summary>
    /// <param name="dto">The model configuration DTO.</param>
    /// <returns>A list of <see cref="ConfigurationParameter"/>.</returns>
    private List<ConfigurationParameter> CreateConfigurationProperties(ModelConfigurationDto dto)
    {
        ModelConfigurationPropertiesDto properties = dto.ConfigurationProperties;
        return CreateConfigurationProperties(properties);
    }

    /// <summary>
    /// Creates a list of <see cref="ConfigurationParameter"/> from a <see cref="ModelConfigurationPropertiesDto"/>.
    /// </summary>
    /// <param name="dto">The model configuration properties DTO.</param>
    /// <returns>A list of <see cref="ConfigurationParameter"/>.</returns>
    private List<ConfigurationParameter> CreateConfigurationProperties(ModelConfigurationPropertiesDto dto)
    {
        // Static properties are added before ranged ones, each group sorted by PropertyName; a
        // null group is skipped.
        List<ConfigurationParameter> parameters = new();

        List<ModelConfigurationPropertyDto>? staticProperties = dto.ConfigurationProperties;
        List<ModelRangeConfigurationPropertyDto>? rangedProperties = dto.RangeConfigurationProperties;
        if (staticProperties != null)
            foreach (ModelConfigurationPropertyDto propertyDto in staticProperties.OrderBy(x => x.PropertyName))
            {
                ConfigurationParameter parameter = CreateConfigurationParameter(propertyDto);
                parameters.Add(parameter);
            }

        if (rangedProperties != null)
            foreach (ModelRangeConfigurationPropertyDto propertyDto in rangedProperties.OrderBy(x => x.PropertyName))
            {
                ConfigurationParameter parameter = CreateConfigurationParameter(propertyDto);
                parameters.Add(parameter);
            }

        return parameters;
    }

    /// <summary>
    /// Creates a list of <see cref="MonitorParameter"/> from a <see cref="ModelConfigurationDto"/>.
    /// </summary>
    /// <param name="dto">The model configuration DTO.</param>
    /// <returns>A list of <see cref="MonitorParameter"/>.</returns>
    private static List<MonitorParameter> CreateMonitorProperties(ModelConfigurationDto dto)
    {
        ModelMonitorPropertiesDto properties = dto.MonitorProperties;
        return CreateMonitorProperties(properties);
    }

    /// <summary>
    /// Creates a list of <see cref="MonitorParameter"/> from a <see cref="ModelMonitorPropertiesDto"/>.
    /// </summary>
    /// <param name="dto">The model monitor properties DTO.</param>
    /// <returns>A list of <see cref="MonitorParameter"/>.</returns>
    private static List<MonitorParameter> CreateMonitorProperties(ModelMonitorPropertiesDto dto)
    {
        // Monitor parameters are kept in DTO order here and sorted by name later in
        // CreateModelConfiguration.
        List<MonitorParameter> parameters = new();

        List<ModelMonitorPropertyDto> monitorPropertyDtos = dto.MonitorProperties;
        foreach (ModelMonitorPropertyDto propertyDto in monitorPropertyDtos)
        {
            MonitorParameter parameter = CreateMonitorParameter(propertyDto);
            parameters.Add(parameter);
        }

        return parameters;
    }

    /// <summary>
    /// Creates a <see cref="ConfigurationParameter"/> from a <see cref="ModelConfigurationPropertyDto"/>.
    /// </summary>
    /// <param name="propertyDTO">The model configuration property DTO.</param>
    /// <returns>A <see cref="ConfigurationParameter"/>.</returns>
    public ConfigurationParameter CreateConfigurationParameter(ModelConfigurationPropertyDto propertyDTO)
    {
        // A missing serialized type leaves type null, which the type switch maps to a non-nullable
        // string parameter.
        Type? type = propertyDTO.Type?.Type;
        string propertyName = propertyDTO.PropertyName;
        List<PropertyMetaDataDto>? propertyMetaData = propertyDTO.MetaData;
        object? value = propertyDTO.Value;
        List<PropertyMetaData> metaInfo = propertyMetaData != null ? propertyMetaData.ToMetaData() : new();
        // Any metadata entry whose Value equals "DataSource" (ordinal, case-sensitive) marks the
        // parameter as a data-source parameter. This only changes the created class when the type
        // is string.
        PropertyMetaDataDto? dataSourceMetaInfo = propertyMetaData?.FirstOrDefault(x => x.Value == "DataSource");
        bool isDataSourceParam = dataSourceMetaInfo != null;
        ModelConfigurationPropertySettingDto? settings = propertyDTO.Settings;
        ConfigurationParameter parameter = CreateConfigurationParameterBasedOnType(type, isDataSourceParam);
        parameter.Name = propertyName;
        parameter.MetaData = metaInfo;
        // Must run after MetaData is assigned, because it reads parameter.MetaData to decide
        // whether to enable the selection dialog.
        AnalyseMetaDataToShowCustomInputDialog(parameter);
        parameter.Type = type;
        if (settings != null)
        {
            // Without settings, PropertyType keeps the parameter's initial value, which still
            // takes part in the sort by PropertyType.
            parameter.PropertyType = settings.PropertyType;
        }

        // A null value is not applied, so the parameter keeps its constructor default.
        if (value != null)
        {
            // An untyped value deserialized by System.Text.Json arrives as a JsonElement; it is
            // converted to the declared type before TrySetValue. Other objects are passed through
            // unchanged.
            if (value is JsonElement jsonElement)
                value = jsonElement.RetrieveValueBasedOnType(type);
            // The boolean result of TrySetValue is not checked here.
            parameter.TrySetValue(value);
        }
        return parameter;
    }

    /// <summary>
    /// Creates a <see cref="ConfigurationParameter"/> from a <see cref="ModelRangeConfigurationPropertyDto"/>.
    /// </summary>
    /// <param name="propertyDTO">The model range configuration property DTO.</param>
    /// <returns>A <see cref="ConfigurationParameter"/>.</returns>
    private ConfigurationParameter CreateConfigurationParameter(ModelRangeConfigurationPropertyDto propertyDTO)
    {
        Type? type = propertyDTO.Type?.Type;
        string propertyName = propertyDTO.PropertyName;
        List<PropertyMetaDataDto>? propertyMetaData = propertyDTO.MetaData;
        object? value = propertyDTO.StartValue;
        object? endValue = propertyDTO.EndValue;
        // The step arrives as a double for every numeric range type and is handed to
        // TrySetStepValue as-is.
        double stepValue = propertyDTO.StepValue;
        List<PropertyMetaData> metaInfo = propertyMetaData != null ? propertyMetaData.ToMetaData() : new();
        PropertyMetaDataDto? dataSourceMetaInfo = propertyMetaData?.FirstOrDefault(x => x.Value == "DataSource");
        bool isDataSourceParam = dataSourceMetaInfo != null;
        ModelConfigurationPropertySettingDto? settings = propertyDTO.Settings;
        ConfigurationParameter parameter = CreateConfigurationParameterBasedOnType(type, isDataSourceParam);
        if (parameter is not RangeConfigurationParameter rangedParameter)
            return parameter;
        parameter.Name = propertyName;
        parameter.MetaData = metaInfo;
        AnalyseMetaDataToShowCustomInputDialog(parameter);
        parameter.Type = type;
        if (settings != null)
        {
            parameter.PropertyType = settings.PropertyType;
        }

        // Start and end values are converted separately with the same declared type.
        if (value is JsonElement jsonElement)
            value = jsonElement.RetrieveValueBasedOnType(type);
        if (endValue is JsonElement jsonEndValue)
            endValue = jsonEndValue.RetrieveValueBasedOnType(type);

        // Unlike the single-value overload, the start value is applied even when null.
        parameter.TrySetValue(value);
        rangedParameter.TrySetEndValue(endValue);
        rangedParameter.TrySetStepValue(stepValue);
        // UseRanged is copied from the DTO; start, end and step are set regardless of it.
        rangedParameter.UseRanged = propertyDTO.UseRanged;

        return rangedParameter;
    }

    /// <summary>
    /// Analyzes metadata to determine if a custom input dialog should be shown.
    /// </summary>
    /// <param name="parameter">The configuration parameter.</param>
    private static void AnalyseMetaDataToShowCustomInputDialog(ConfigurationParameter parameter)
    {
        // Only DataSourceConfigurationParameter instances can show the special selection dialog;
        // every other parameter type returns immediately.
        if (parameter is not DataSourceConfigurationParameter param)
            return;

        if (parameter.MetaData == null || parameter.MetaData.Count <= 0) return;
        List<PropertyMetaData> metaData = parameter.MetaData;
        PropertyMetaData? dataSourceMeta = metaData.Find(x => x.Value == "DataSource");
        if (dataSourceMeta != null)
        {
            // The dialog is enabled only when the converted metadata still contains an entry whose
            // Value is "DataSource". DialogueSelection carries that same marker string.
            param.ShowSpecialSelectionDialogueOption = true;
            param.DialogueSelection = "DataSource";
        }
    }

    /// <summary>
    /// Creates a <see cref="ConfigurationParameter"/> based on the specified type.
    /// </summary>
    /// <param name="propertyType">The type of the property.</param>
    /// <param name="isDataSourceParam">Indicates whether the parameter is a data source parameter.</param>
    /// <returns>A <see cref="ConfigurationParameter"/>.</returns>
    private ConfigurationParameter CreateConfigurationParameterBasedOnType(Type? propertyType, bool isDataSourceParam = false)
    {
        // Captured into locals so the switch arm can pass them to the
        // DataSourceConfigurationParameter constructor.
        IClientCommunicationService commService = _CommunicationService;
        ISimulationResourceCacheService resourceCacheService = _ResourceCacheService;

        // Arms are tested top to bottom, so the string plus data-source arm must stay above the
        // plain string arm. Nullable variants pass true to their constructors. A null type, or any
        // type not listed (float or an enum, for example), falls through to a non-nullable
        // StringConfigurationParameter.
        return propertyType switch
        {
            _ when propertyType == typeof(int) => new IntegerRangeConfigurationParameter(false),
            _ when propertyType == typeof(int?) => new IntegerRangeConfigurationParameter(true),
            _ when propertyType == typeof(long) => new LongRangeConfigurationParameter(false),
            _ when propertyType == typeof(long?) => new LongRangeConfigurationParameter(true),
            _ when propertyType == typeof(double) => new DoubleRangeConfigurationParameter(false),
            _ when propertyType == typeof(double?) => new DoubleRangeConfigurationParameter(true),
            _ when propertyType == typeof(bool) => new BooleanConfigurationParameter(false),
            _ when propertyType == typeof(bool?) => new BooleanConfigurationParameter(true),
            _ when propertyType == typeof(DateTime) => new DateTimeConfigurationParameter(false),
            _ when propertyType == typeof(DateTime?) => new DateTimeConfigurationParameter(true),
            _ when propertyType == typeof(string) && isDataSourceParam => new DataSourceConfigurationParameter(commService, resourceCacheService),
            _ when propertyType == typeof(string) => new StringConfigurationParameter(false),
            _ => new StringConfigurationParameter(false)
        };
    }

    /// <summary>
    /// Creates a <see cref="MonitorParameter"/> from a <see cref="ModelMonitorPropertyDto"/>.
    /// </summary>
    /// <param name="propertyDTO">The model monitor property DTO.</param>
    /// <returns>A <see cref="MonitorParameter"/>.</returns>
    private static MonitorParameter CreateMonitorParameter(ModelMonitorPropertyDto propertyDTO)
    {
        // The serialized type is converted explicitly to a CLR Type for Type, and also rendered as
        // ReadableType.
        SerializableType type = propertyDTO.Type;
        string propertyName = propertyDTO.PropertyName;
        List<PropertyMetaDataDto>? propertyMetaData = propertyDTO.MetaData;
        List<PropertyMetaData> metaInfo = propertyMetaData != null ? propertyMetaData.ToMetaData() : new();
        MonitorParameter parameter = new()
        {
            Name = propertyName,
            MetaData = metaInfo,
            Type = (Type)type,
            ReadableType = type.ToReadableString()
        };
        // Monitor settings are optional; without them the parameter keeps its defaults apart from
        // name, metadata and type.
        if (propertyDTO.MonitorSettings != null)
        {
            PropertyMonitorSettingDto settings = propertyDTO.MonitorSettings;
            MonitorSettings monitorSettings = settings.ToSettings();
            parameter.Apply(monitorSettings, true);
        }

        return parameter;
    }
}
