/*
 * Turns a client model configuration into the transfer object sent to the server. Each parameter
 * list becomes its own DTO and each parameter is mapped on its own. The includeMetaData flag is
 * passed down through every step, so one call decides whether metadata and settings appear
 * anywhere in the result. Range parameters are sorted into the ranged list or the plain list by
 * their UseRanged flag.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper
{
    public static class ModelConfigurationMapper
    {
        /// <summary>
        /// A non-null guid replaces configuration.Id as the model configuration id, and every other
        /// field still comes from the configuration. isModifiable is copied into the DTO unchanged
        /// and is never read from the configuration.
        /// </summary>
        public static ModelConfigurationDto ToDto(this ModelConfiguration configuration, Guid? guid = null, bool includeMetaData = false, bool isModifiable = true)
        {
            var modelConfigId = guid ?? configuration.Id;

            // Info supplies the SimulationModelId for the DTO and for both property DTOs, so a
            // configuration without Info fails here before anything is mapped.
            var info = configuration.Info ?? throw new InvalidOperationException("Model info was null");
            var configurationProperties = ToDto(configuration.ConfigurationParameter, info, includeMetaData);
            var monitorProperties = ToDto(configuration.PropertyMonitors, info, includeMetaData);

            return new(
                info.SimulationModelId,
                modelConfigId,
                configuration.InstanceId,
                configuration.DisplayName,
                configurationProperties,
                monitorProperties,
                configuration.IsDefault,
                isModifiable
            );
        }

        private static ModelConfigurationPropertiesDto ToDto(this List<ConfigurationParameter> parameters, SimulationModelInfo modelInfo, bool includeMetaData = false)
        {
            // Working on a copy means the Remove calls below never change the configuration's own
            // parameter list.
            var copiedConfigurationParams = parameters.ToList();

            List<ModelRangeConfigurationPropertyDto> rangedProperties = [];
            var rangedConfigurationParameters = copiedConfigurationParams
                .Where(x => x is RangeConfigurationParameter)
                .Select(x => (RangeConfigurationParameter)x)
                .ToList();

            // Range parameters are taken out of the copy so that the plain mapping below skips
            // them. They are added back later only if UseRanged is false.
            foreach (var parameter in rangedConfigurationParameters.ToList())
            {
                copiedConfigurationParams.Remove(parameter);
            }
            var defaultConfigurationParams = copiedConfigurationParams
                .Select(x => x.ToDto(includeMetaData))
                .ToList();

            // Plain parameters keep their original order and any unranged range parameters go
            // after them. For example, [A, R1 ranged, B, R2 unranged] gives a plain list of [A, B,
            // R2] and a ranged list of [R1].
            foreach (var parameter in rangedConfigurationParameters)
            {
                if (parameter.UseRanged)
                    rangedProperties.Add(parameter.ToRangeDto(includeMetaData));

                else
                    defaultConfigurationParams.Add(parameter.ToDto(includeMetaData));
            }

            return new(modelInfo.SimulationModelId, defaultConfigurationParams, rangedProperties);
        }

        private static ModelMonitorPropertiesDto ToDto(this List<MonitorParameter> parameters, SimulationModelInfo modelInfo, bool includeMetaData = false)
        {
            var monitorProperties = parameters
                .Select(x => x.ToDto(includeMetaData))
                .ToList();

            return new(modelInfo.SimulationModelId, monitorProperties);
        }

        private static ModelConfigurationPropertyDto ToDto(this ConfigurationParameter parameter, bool includeMetaData = false)
        {
            return new(parameter.Name, parameter.Type, parameter.GetValue(), parameter.HandleMetaData(includeMetaData), parameter.HandleSettings(includeMetaData));
        }

        private static ModelRangeConfigurationPropertyDto ToRangeDto(this RangeConfigurationParameter parameter, bool includeMetaData = false)
        {
            return new(parameter.Name, parameter.Type, parameter.GetValue(), parameter.GetEndValue(), parameter.GetStepValue(), parameter.UseRanged, parameter.HandleMetaData(includeMetaData), parameter.HandleSettings(includeMetaData));
        }

        private static ModelMonitorPropertyDto ToDto(this MonitorParameter parameter, bool includeMetaData = false)
        {
            return new(parameter.Name, parameter.Type, parameter.Settings.ToDto(), parameter.HandleMetaData(includeMetaData));
        }

        private static List<PropertyMetaDataDto> ToDto(this List<PropertyMetaData> metaDataItems) => metaDataItems.ConvertAll(x => x.ToDto());

        private static PropertyMetaDataDto ToDto(this PropertyMetaData metaData) => new(metaData.Description, metaData.Value);

        /// <summary>
        /// With the flag off this returns an empty list, not null, so the DTO always holds a
        /// metadata list.
        /// </summary>
        private static List<PropertyMetaDataDto> HandleMetaData(this PropertyParameter propertyParameter, bool includeMetaData) => includeMetaData ? propertyParameter.MetaData.ToDto() : new();

        /// <summary>
        /// With the flag off the settings are null, unlike metadata, which becomes an empty list.
        /// With the flag on, PropertyType is the only setting carried.
        /// </summary>
        private static ModelConfigurationPropertySettingDto? HandleSettings(this PropertyParameter propertyParameter, bool includeMetaData) => !includeMetaData ? null : new ModelConfigurationPropertySettingDto { PropertyType = propertyParameter.PropertyType };
    }
}
