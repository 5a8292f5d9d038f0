/*
 * Gives the configuration manager its services for user state, resource caching, definition
 * configurations and stored model configurations.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.Interfaces.ServiceManager
{
    public interface IConfigurationManagerServiceManager : IViewModelServiceManager
    {
        public IUserStateService UserStateService { get; }
        public ISimulationResourceCacheService ResourceCacheService { get; }
        public IDefinitionConfigurationService DefinitionConfigurationService { get; }
        public IModelConfigurationStorageService ModelConfigurationStorageService { get; }
    }
}
