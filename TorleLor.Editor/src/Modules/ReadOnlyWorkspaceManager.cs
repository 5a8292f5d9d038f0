/*
 * Groups the editor item service manager with the page, cache, messenger, configuration and image
 * services and a cache instance into one object. Each is set once in the constructor and exposed
 * through a get-only property, and the class has no behaviour of its own.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Modules;

public class ReadOnlyWorkspaceManager
{
    /// <summary>
    /// Stores each argument as given, with no null checks and no copying.
    /// </summary>
    public ReadOnlyWorkspaceManager(
        IEditorItemServiceManager editorItemServiceManager,
        IPageService pageService,
        ICacheService cacheService,
        IMessenger messenger,
        IConfiguration configuration,
        IImageHandlerService imageHandler,
        clsCacheBase cache)
    {
        EditorItemServiceManager = editorItemServiceManager;
        PageService = pageService;
        CacheService = cacheService;
        Messenger = messenger;
        Configuration = configuration;
        ImageHandlerService = imageHandler;
        Cache = cache;
    }

    public IEditorItemServiceManager EditorItemServiceManager { get; }
    public IPageService PageService { get; }
    public ICacheService CacheService { get; }
    public IMessenger Messenger { get; }
    public IConfiguration Configuration { get; }
    public IImageHandlerService ImageHandlerService { get; }
    public clsCacheBase Cache { get; }
}
