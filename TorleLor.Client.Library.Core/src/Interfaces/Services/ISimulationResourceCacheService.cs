/*
 * Describes a cache of simulation definitions, models, model templates and data sources. Each is
 * held in a Guid-keyed dictionary, and each update method returns a bool and accepts optional
 * UpdateSettings.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;
namespace TorleLor.Client.Library.Interfaces.Services
{
    public interface ISimulationResourceCacheService
    {
        bool UpdatesAreDisabled { get; }
        DateTime LastUpdate { get; }
        DateTime LastDefinitionsUpdate { get; }
        /// <summary>
        /// Each per-resource timestamp has its own success flag, separate from the overall
        /// LastUpdate.
        /// </summary>
        bool LastDefinitionsUpdateWasSuccessful { get; }
        DateTime LastModelsUpdate { get; }
        bool LastModelsUpdateWasSuccessful { get; }
        DateTime LastDataSourcesUpdate { get; }
        bool LastDataSourcesUpdateWasSuccessful { get; }     
        Dictionary<Guid, SimulationInfo> SimulationDefinitions { get; }
        Dictionary<Guid, SimulationModelInfo> SimulationModels { get; }
        /// <summary>
        /// The values are lists, so one Guid key can map to several template DTOs.
        /// </summary>
        Dictionary<Guid, List<ModelConfigurationDto>> SimulationModelTemplates { get; }
        Dictionary<Guid, DataSource> DataSources { get; }
        /// <summary>
        /// settings defaults to null, so callers may leave it out.
        /// </summary>
        Task<bool> UpdateModels(UpdateSettings? settings = null);
        Task<bool> UpdateSimulationDefinitions(UpdateSettings? settings = null);
        Task<bool> UpdateModelTemplates(UpdateSettings? settings = null);
        /// <summary>
        /// This overload takes one model Guid, matching the keys of SimulationModelTemplates.
        /// </summary>
        Task<bool> UpdateModelTemplates(Guid modelId, UpdateSettings? settings = null);
        Task<bool> UpdateDataSources(UpdateSettings? settings = null);
    }
}
