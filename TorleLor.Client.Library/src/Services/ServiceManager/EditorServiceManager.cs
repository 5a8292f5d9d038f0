/*
 * Groups the services the editor client works with into one object, so that code given an
 * IEditorServiceManager can reach all of them through a single reference. Each service arrives
 * through the constructor and is stored once in a get-only property, so the set cannot change
 * after construction. Nothing is checked or created here, so an argument passed as null stays null
 * in its property. Several properties use names that differ from their parameters, for example
 * mapper becomes MapService, builder becomes ModelConfigurationBuilder and pageActionController
 * becomes PageActions.
 */
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;

using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Contracts.Validation;
using TorleLor.Editor.Services;
using AutoMapper;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Services.Empty;

namespace TorleLor.Client.Library.Services.ServiceManager;

public class EditorServiceManager : IEditorServiceManager
{

    /// <summary>
    /// Takes one instance per service and assigns each one to its property in the body below; the
    /// order of the assignments does not matter, because none of them reads another.
    /// </summary>
    public EditorServiceManager( IUserStateService userStateService, 
                                 IStorageService storageService, 
                                 ISimulationApiService apiService, 
                                 IPageService pageService, 
                                 ISimulationResourceCacheService resourceCacheService,
                                 IEditorItemFinderService editorItemFinderService,
                                 ICacheService macroEditorCacheService,
                                 IEditorWorkspaceService editorWorkspaceService,
                                 IEditorWorkspaceHistoryService historyService,
                                 IMapper mapper,
                                 IValidationLogService validationLogService,
                                 ISettingsService settingsService,
                                 IDispatcherService dispatcherService,
                                 IClientCommunicationService communicationService,
                                 IModelConfigurationBuilder builder,
                                 IModelIdFinderService modelIdFinderService,
                                 IStartSimulationService startSimulationService,
                                 IPageActionController pageActionController,
                                 IPageSynchronisationService pageSynchronisationService,
                                 IDefinitionConfigurationService definitionConfigurationService,
                                 ILoggingManager logger )
    {
        UserStateService = userStateService;
        StorageService = storageService;
        ApiService = apiService;
        PageService = pageService;
        ResourceCacheService = resourceCacheService;
        EditorItemFinderService = editorItemFinderService;
        // Any ICacheService can be passed here, including EmptyCacheService, whose update calls
        // have no effect.
        MacroEditorCacheService = macroEditorCacheService;
        EditorWorkspaceService = editorWorkspaceService;
        HistoryService = historyService;
        // The AutoMapper instance is exposed under the name MapService, not Mapper.
        MapService = mapper;
        ValidationLogService = validationLogService;
        SettingsService = settingsService;
        DispatcherService = dispatcherService;
        CommunicationService = communicationService;
        // The builder parameter is kept as ModelConfigurationBuilder.
        ModelConfigurationBuilder = builder;
        ModelIdFinderService = modelIdFinderService;
        StartSimulationService = startSimulationService;
        // The page action controller is exposed under the shorter name PageActions.
        PageActions = pageActionController;
        PageSynchronisationService = pageSynchronisationService;
        DefinitionConfigurationService = definitionConfigurationService;
        Logger = logger;
    }

    /// <summary>
    /// These properties have only getters, so they keep the instances set in the constructor for
    /// the lifetime of the manager.
    /// </summary>
    public IUserStateService UserStateService { get; }
    public IStorageService StorageService { get; }
    public ISimulationApiService ApiService { get; }
    public IPageService PageService { get; }
    public ISimulationResourceCacheService ResourceCacheService { get; }
    public IEditorItemFinderService EditorItemFinderService { get; }
    public ICacheService MacroEditorCacheService { get; }
    public IEditorWorkspaceService EditorWorkspaceService { get; }
    public IEditorWorkspaceHistoryService HistoryService { get; }
    public IMapper MapService { get; }
    public IValidationLogService ValidationLogService { get; }
    public ISettingsService SettingsService { get; }
    public IDispatcherService DispatcherService { get; }
    public IClientCommunicationService CommunicationService { get; }
    public IModelConfigurationBuilder ModelConfigurationBuilder { get; }
    public IModelIdFinderService ModelIdFinderService { get; }
    public IStartSimulationService StartSimulationService { get; }
    public IPageActionController PageActions { get; }
    public IPageSynchronisationService PageSynchronisationService { get; }
    public IDefinitionConfigurationService DefinitionConfigurationService { get; }
    public ILoggingManager Logger { get; }

}
