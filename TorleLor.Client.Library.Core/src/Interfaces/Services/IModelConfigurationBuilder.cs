/*
 * Declares conversions from shared DTO types into client ModelConfiguration and
 * ConfigurationParameter models, either as a list from one simulation configuration or one item at
 * a time.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface IModelConfigurationBuilder
    {
        List<ModelConfiguration> CreateModelConfigurations(SimulationConfigurationDto dto);
        /// <summary>
        /// Both flags default to true, so leaving them out asks for configuration and monitor
        /// parameters together.
        /// </summary>
        ModelConfiguration CreateModelConfiguration(ModelConfigurationDto dto, bool includeConfigParams = true, bool includeMonitorParams = true);
        ModelConfiguration CreateModelConfiguration(ModelConfigurationPropertiesDto dto);
        ConfigurationParameter CreateConfigurationParameter(ModelConfigurationPropertyDto propertyDTO);
    }
}
