/*
 * Bundles cache, model configuration builder, resource cache, item properties, SName generator,
 * user state and logger, so one reference carries them all.
 */
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorItemServiceManager
{
    ICacheService CacheService { get; }
    IModelConfigurationBuilder ModelConfigurationBuilder { get; }
    ISimulationResourceCacheService SimulationResourceCache { get; }
    IEditorItemPropertiesService EditorItemProperties { get; }
    IEditorMacroSNameGenerator SNameGenerator { get; }
    IUserStateService UserStateService { get; }
    ILogger Logger { get; }
}
