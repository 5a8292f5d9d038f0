/*
 * Groups seven editor services behind one IEditorItemServiceManager reference, so consumers such
 * as EditorItemPreviewManager can take a single dependency. The constructor stores each argument
 * as given in a get-only property. Afterwards the instance exposes the same service objects it
 * received and does not swap them. It has no logic of its own, so its behaviour comes entirely
 * from the services it holds.
 */
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Services;

/// <inheritdoc cref="IEditorItemServiceManager"/>
public class EditorItemServiceManager : IEditorItemServiceManager
{
    /// <inheritdoc cref="CacheService"/>
    public ICacheService CacheService { get; }

    /// <inheritdoc cref="ModelConfigurationBuilder"/>
    public IModelConfigurationBuilder ModelConfigurationBuilder { get; }

    /// <inheritdoc cref="EditorItemProperties"/>
    public IEditorItemPropertiesService EditorItemProperties { get; }

    /// <inheritdoc cref="SimulationResourceCache"/>
    public ISimulationResourceCacheService SimulationResourceCache { get; }

    /// <inheritdoc cref="SNameGenerator"/>
    public IEditorMacroSNameGenerator SNameGenerator { get; }

    /// <inheritdoc cref="UserStateService"/>
    public IUserStateService UserStateService { get; }

    /// <inheritdoc cref="Logger"/>
    public ILogger Logger { get; }

    /// <summary>
    /// Creates an instance of <see cref="EditorItemServiceManager"/>.
    /// </summary>
    public EditorItemServiceManager(
        ICacheService cacheService,
        IModelConfigurationBuilder modelConfigurationBuilder,
        IEditorItemPropertiesService editorItemPropertiesService,
        ISimulationResourceCacheService simulationResourceCache,
        IEditorMacroSNameGenerator sNameGenerator,
        IUserStateService userStateService,
        ILogger logger)
    {
        CacheService = cacheService;
        ModelConfigurationBuilder = modelConfigurationBuilder;
        // The editorItemPropertiesService parameter is exposed under the shorter name
        // EditorItemProperties.
        EditorItemProperties = editorItemPropertiesService;
        SimulationResourceCache = simulationResourceCache;
        SNameGenerator = sNameGenerator;
        UserStateService = userStateService;
        Logger = logger;
    }
}
