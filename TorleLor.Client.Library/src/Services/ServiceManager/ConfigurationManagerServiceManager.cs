/*
 * Bundles seven client services received through the primary constructor and exposes each one as a
 * get-only property, so a consumer can depend on this single object instead of injecting the
 * services one by one. Each property is assigned once at construction and returns exactly the
 * instance that was passed in.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.Services.ServiceManager;

public class ConfigurationManagerServiceManager(
    IUserStateService userStateService,
    ISimulationResourceCacheService resourceCacheService,
    ISimulationApiService apiService,
    ISettingsService settingsService,
    IDefinitionConfigurationService definitionConfigurationService,
    IClientCommunicationService communicationService,
    IModelConfigurationStorageService modelConfigurationStorageService
    ) : IConfigurationManagerServiceManager
{
    /// <summary>
    /// Like every property here, it has no setter, so the held service cannot be swapped after
    /// construction.
    /// </summary>
    public IUserStateService UserStateService { get; } = userStateService;
    public ISimulationResourceCacheService ResourceCacheService { get; } = resourceCacheService;
    public ISimulationApiService ApiService { get; } = apiService;
    public ISettingsService SettingsService { get; } = settingsService;
    public IDefinitionConfigurationService DefinitionConfigurationService { get; } = definitionConfigurationService;
    public IClientCommunicationService CommunicationService { get; } = communicationService;
    public IModelConfigurationStorageService ModelConfigurationStorageService { get; } =
        modelConfigurationStorageService;
}
