/*
 * Bundles every service the editor view models use, adding to the API, settings and communication
 * services of the base manager. These cover caching, storage, pages, model configuration,
 * workspace history, validation logging, dispatching, starting simulations, object mapping and
 * logging.
 */
using AutoMapper;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Services;
using TorleLor.Contracts;
using TorleLor.Contracts.Validation;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Services;

namespace TorleLor.Client.Library.Interfaces.ServiceManager
{
    public interface IEditorServiceManager : IViewModelServiceManager
    {
        public ICacheService MacroEditorCacheService { get; }
        public IStorageService StorageService { get; }
        /// <summary>
        /// The same name and type appear in the configuration manager's interface, so a class that
        /// implements both exposes one shared member.
        /// </summary>
        public IUserStateService UserStateService { get; }
        public IPageService PageService { get; }
        public ISimulationResourceCacheService ResourceCacheService { get; }
        public IModelConfigurationBuilder ModelConfigurationBuilder { get; }
        public IModelIdFinderService ModelIdFinderService { get; }
        public IEditorItemFinderService EditorItemFinderService { get; }
        public IEditorWorkspaceService EditorWorkspaceService { get; }
        public IEditorWorkspaceHistoryService HistoryService { get; }
        public IValidationLogService ValidationLogService { get; }
        public IDispatcherService DispatcherService { get; }
        public IStartSimulationService StartSimulationService { get; }
        public IPageActionController PageActions { get; }
        public IPageSynchronisationService PageSynchronisationService { get; }
        public IDefinitionConfigurationService DefinitionConfigurationService { get; }
        public IMapper MapService { get; }
        public ILoggingManager Logger { get; }
    }
}
