/*
 * Bundles the cache, resource cache, name generator and logging services into one dependency for
 * page synchronisation.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;

namespace TorleLor.Editor.Interfaces.Services;
public interface IPageSynchronisationServiceManager
{
    ICacheService CacheService { get; }
    ISimulationResourceCacheService ResourceCacheService { get; }
    IEditorMacroSNameGenerator NameGenerator { get; }
    ILoggingManager LoggingManager { get; }
}
