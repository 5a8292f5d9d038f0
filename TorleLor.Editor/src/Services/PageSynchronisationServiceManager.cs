/*
 * Bundles the cache, simulation resource cache, name generator and logging services into one
 * read-only object. The export and import services take their logger and model lookup from it, and
 * it is also passed on to the cache identifier updater during import.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Services
{
    public class PageSynchronisationServiceManager : IPageSynchronisationServiceManager
    {
        public PageSynchronisationServiceManager(ICacheService cacheService, ISimulationResourceCacheService resourceCacheService, IEditorMacroSNameGenerator nameGenerator, ILoggingManager loggingManager)
        {
            CacheService = cacheService;
            ResourceCacheService = resourceCacheService;
            NameGenerator = nameGenerator;
            LoggingManager = loggingManager;
        }

        #region Properties
        public ICacheService CacheService { get; }
        public ISimulationResourceCacheService ResourceCacheService { get; }
        public IEditorMacroSNameGenerator NameGenerator { get; }
        public ILoggingManager LoggingManager { get; }
        #endregion
    }
}
