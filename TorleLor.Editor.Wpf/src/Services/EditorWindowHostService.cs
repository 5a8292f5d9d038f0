/*
 * Opens and tracks the editor's secondary windows: cache analysis windows, a standalone page
 * preview and one reusable activity log window. As an active messenger recipient it opens a cache
 * analysis window whenever an OpenCacheAnalysisWindowMessage arrives. Page-based calls try to load
 * a page's item cache when none is loaded and stop if that fails, silently for analysis and with a
 * warning for previews. The preview runs on its own messenger and on a copy of the main cache's
 * configurations, templates and macros. The activity log window is created in the constructor and
 * hides instead of closing, so the same window can be shown again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MahApps.Metro.Controls;
using SiMon_CommonControls.WPF.Controls;
using TorleLor.Editor.Controls;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Windows;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using SiMon_Classes;
using SiMon_Common.Messages;

namespace TorleLor.Editor.Services;

#nullable enable
 
public class EditorWindowHostService : ObservableRecipient, IEditorWindowHostService, IRecipient<OpenCacheAnalysisWindowMessage>
{
#nullable enable
    private readonly MetroWindow _WindowOwner;
    private readonly clsCacheBase _Cache;
    private readonly IDispatcherService _DispatcherService;
    private readonly INotificationManagerService _NotificationManagerService;
    private readonly IEditorActivityLogViewModel _EditorActivityLogViewModel;
    private readonly EditorActivityLogWindow _EditorActivityLogWindow;
    /// <summary>
    /// Holds analysis windows until they close, and the activity log window for the service's
    /// lifetime.
    /// </summary>
    private readonly List<Window> _OpenedWindows = [];

    public EditorWindowHostService(MetroWindow windowOwner,clsCacheBase cache, INotificationManagerService notificationManagerService, IEditorActivityLogViewModel editorActivityLogViewModel, IMessenger messenger, IDispatcherService dispatcherService)
              : base(messenger)
    {
        _WindowOwner = windowOwner;
        _Cache = cache;
        _NotificationManagerService = notificationManagerService;
        _EditorActivityLogViewModel = editorActivityLogViewModel;
        _DispatcherService = dispatcherService;
        _EditorActivityLogWindow = CreateActivityLogWindow();
        // Activating the recipient registers it with the messenger; without this Receive is never
        // called.
        IsActive = true;
    }

    /// <summary>
    /// Routes to the EditorItemCache overload with the message's cache and start section.
    /// </summary>
    public void Receive(OpenCacheAnalysisWindowMessage message)
    {
        OpenCacheAnalysisWindow(message.EditorItemCache, message.StartSection);
    }

    /// <summary>
    /// A null page, or one whose cache is neither loaded nor loadable, opens nothing and gives no
    /// feedback.
    /// </summary>
    public void OpenCacheAnalysisWindow(EditorPage? editorPage, EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About)
    {
        if (editorPage is null)
            return; 
        
        EditorItemCache? itemCache = editorPage.LoadedCache;
        
        if(itemCache is null)
        {
            itemCache = editorPage.TryLoadingEditorItemCache();
            if (itemCache is null) return;
        }
        OpenCacheAnalysisWindow(itemCache, startView);
    }

    public void OpenCacheAnalysisWindow(EditorItemCache? editorCache, EditorCacheAnalysisViews startView = EditorCacheAnalysisViews.About)
    {
        if (editorCache is null) return;
        clsCacheBase? cache = _Cache;
        if(cache is null) return;
        // Owned by the main window, so it stays above it and closes with it.
        EditorCacheAnalysisWindow window = new(cache, editorCache, null, false, startView) { Owner = _WindowOwner };
        // The Closed handler removes the window from the list, so closed windows stop being
        // referenced here.
        window.Closed += Window_Closed;
        window.Show();
        _OpenedWindows.Add(window);
    }

    private void Window_Closed(object? sender, EventArgs e)
    {
        if (sender is not Window window) return;
        _OpenedWindows.Remove(window);
    }

    /// <summary>
    /// Unlike the analysis path, a failed cache load here shows a warning to the user.
    /// </summary>
    public async Task OpenPagePreview(EditorPage page)
    {
        if (page is null) return;
        EditorItemCache? editorCache = page.LoadedCache;
        if (editorCache is null)
        {
            editorCache = page.TryLoadingEditorItemCache();
            
            if (editorCache is null)
            {
                _NotificationManagerService.ShowWarning("Failed to load page", "The editor item cache could not be loaded");
                return;
            }
        }

        // The preview gets its own copy of the cache collections instead of the main cache object.
        DummyCache tempCache = BuildTempCache();
        // A private messenger keeps the preview's initialisation message away from recipients on
        // the application messenger.
        WeakReferenceMessenger messenger = new();

        // Progress reports only go to the trace output.
        Progress<clsDateString> progress = new(d => Trace.TraceInformation(d.StringValue));

        BusyControl busyControl = new BusyControl();
        EditorWorkspace control = new() { ControlMessenger = messenger };
        control.IsBusy += async (_, e) =>
        {
            busyControl.IsBusy  = e.IsBusy;
            busyControl.BusyMessage = e.Message;
            await Task.CompletedTask;
        };

        MetroWindow window = new() { Content = control };
        window.Show();
        InitialiseEditorCacheMessage message = new(tempCache, editorCache, progress: progress);
        // Sent on the private messenger after the window is shown, so only the preview workspace
        // bound to it can receive the temp cache and page cache.
        messenger.Send(message);
        await Task.CompletedTask;
    }

    /// <summary>
    /// Copies the configuration dictionary entries and the template and macro collections into a
    /// new DummyCache; TryAdd skips any key already present. The new collections hold the same
    /// entries as the source.
    /// </summary>
    private DummyCache BuildTempCache()
    {
        clsCacheBase sourceCache = _Cache ;

        DummyCache cache = new();

        foreach (var (key, tempDk) in sourceCache.NewDKCacheDictionary)
        {
            cache.NewDKCacheDictionary.TryAdd(key, tempDk);  
        }

        foreach (clsMacroVorlage template in sourceCache.CachedMacroVorlagen)
            cache.CachedMacroVorlagen.Add(template);

        foreach (clsMacro macro in sourceCache.CachedMacros)
            cache.CachedMacros.Add(macro);

        return cache;
    }

    /// <summary>
    /// Restores a minimized log window first; if it is then already visible nothing else happens,
    /// otherwise it is shown.
    /// </summary>
    public void OpenEditorActivityLog()
    {
        EditorActivityLogWindow window = _EditorActivityLogWindow;
        if(window.WindowState == WindowState.Minimized)
        {
            window.WindowState = WindowState.Normal;
        }
        if (window.IsVisible) return;
        window.Show();
        window.BringIntoView();
    }

    private EditorActivityLogWindow CreateActivityLogWindow()
    {
        IEditorActivityLogViewModel viewmodel = _EditorActivityLogViewModel;
        EditorActivityLogWindow window = new();
        // The window carrying the view model is created through the dispatcher service, and that
        // instance is the one kept and returned.
        _DispatcherService.Invoke(() =>
        {
            window = new() { DataContext = viewmodel };
        });
        // Closing is cancelled and the window hidden, so this single instance lasts for the
        // service's lifetime and OpenEditorActivityLog can show it again.
        window.Closing += CancelWindowClosing;
        
        _OpenedWindows.Add(window);
        return window;
    }

    /// <summary>
    /// Hides the window and sets Cancel, turning every close request into a hide.
    /// </summary>
    private void CancelWindowClosing(object? sender, CancelEventArgs e)
    {
        if (sender is not Window window) return;
        window.Hide();
        e.Cancel = true;
    }
}
