/*
 * Turns editor page actions into work, mostly by sending messages over the injected messenger, so
 * that other components receiving those messages do the work. Each method marked RelayCommand gets
 * a generated command property, such as ExportCommand. Two ExecutePageAction overloads map action
 * enum values onto these methods, and GetCommand wraps those overloads as bindable async commands.
 * Only Add and Analyse use the page or window service; every other action is sent as a message or
 * passed to a messenger call.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public partial class PageActionController : ObservableObject, IPageActionController
{
    private readonly IEditorWindowHostService _WindowHostService;
    private readonly IPageService _PageService;


    /// <summary>
    /// Used by every action except Analyse, and by Add only after the page service returns a page.
    /// </summary>
    public IMessenger Messenger { get; private set; }


    public PageActionController(IEditorWindowHostService windowHostService, IPageService pageService,
        IMessenger messenger)
    {
        _WindowHostService = windowHostService;
        _PageService = pageService;
        Messenger = messenger;
    }

    [RelayCommand]
    public async Task Add()
    {
        // Only this action awaits real work; the others finish at once and keep a Task signature
        // so the generated commands are async.
        EditorPage? page = await _PageService.CreatePage();

        // A null page means none was created, so no message is sent.
        if (page is null) return;

        Messenger.Send(new AddNewPageMessage(page));
    }

    [RelayCommand]
    public async Task Analyse(EditorPage page)
    {
        // Opens the analysis window directly rather than by message, starting on the About view.
        _WindowHostService.OpenCacheAnalysisWindow(page, EditorCacheAnalysisViews.About);
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task Clear(EditorPage page)
    {
        // The message carries a wrapper built from the page, not the page itself.
        EditorPageWrapper pageWrapper = EditorPageWrapper.FromPage(page);
        Messenger.Send(new ClearPageMessage(pageWrapper));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task CheckForIssues()
    {
        Messenger.Send(new CheckForIssuesMessage());
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task CheckCachesInSync()
    {
        Messenger.Send(new CheckCachesInSyncMessage());
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task Export(EditorPage page)
    {
        // A null page returns before any message is sent.
        if (page is null) return;
        Messenger.Send(new ExportPageMessage(page));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task ExportAfterSelection()
    {
        // ExportCommand is generated from Export. The message passes it along so the receiver can
        // run it with a page chosen by the user.
        Messenger.Send(new SelectPageAndExecuteCommandMessage(ExportCommand));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task ExportAll()
    {
        Messenger.Send(new ExportAllPagesMessage());
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task Import()
    {
        Messenger.Send(new ImportPageMessage());
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task LoadGlobalConfiguration()
    {
        Messenger.Send(new ChangeWorkspaceMessage(new ChangeEditorWorkspaceData(WorkspaceType.GlobalConfiguration)));
        await Task.CompletedTask;
    }

    /// <summary>
    /// Has no RelayCommand attribute, so no command is generated. Callers must supply the workspace
    /// manager, which travels inside the workspace data.
    /// </summary>
    public async Task Load(EditorPage page, IEditorWorkspaceManager workspaceManager)
    {
        ChangeWorkspaceMessage message =
            new(new ChangeEditorWorkspaceData(WorkspaceType.Page, page, workspaceManager: workspaceManager));

        Messenger.Send(message);

        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task Remove(EditorPage page)
    {
        Messenger.Send(new RemovePageMessage(page));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task RemoveAfterSelection()
    {
        // Same pattern as ExportAfterSelection, but the receiver runs the generated RemoveCommand
        // on the chosen page.
        Messenger.Send(new SelectPageAndExecuteCommandMessage(RemoveCommand));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task ShowIssues(EditorPage page)
    {
        Messenger.Send(new ShowIssuesForPageMessage(page));
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task ShowPageProperties(EditorPage page)
    {
        Messenger.OpenPagePropertiesFlyout(page);
        await Task.CompletedTask;
    }

    [RelayCommand]
    public async Task SetExecutionOrder(EditorPage page)
    {
        Messenger.OpenExecutionOrderFlyout(page);
        await Task.CompletedTask;
    }

    public async Task ExecutePageAction(PageAction action, EditorPage page)
    {
        // Chooses the task to await from the action. Values without a matching arm fall to the
        // default and do nothing.
        Task task = action switch
        {
            PageAction.AnalysePage => Analyse(page),
            PageAction.ActivateAllPageMacros => Task.CompletedTask,
            PageAction.SetExecutionOrder => SetExecutionOrder(page),
            PageAction.ClearPage => Clear(page),
            PageAction.DeactivateAllPageMacros => Task.CompletedTask,
            PageAction.ExportPage => Export(page),
            PageAction.RemovePage => Remove(page),
            PageAction.ShowIssuesForPage => ShowIssues(page),
            PageAction.UpdatePageProperties => ShowPageProperties(page),
            _ => Task.CompletedTask
        };

        await task;
    }

    public async Task ExecutePageAction(PageFlyoutAction action)
    {
        // The flyout's ExportPage has no page, so it goes through selection first instead of
        // calling Export directly.
        Task task = action switch
        {
            PageFlyoutAction.LoadGlobalConfiguration => LoadGlobalConfiguration(),
            PageFlyoutAction.AddPage => Add(),
            PageFlyoutAction.ImportPage => Import(),
            PageFlyoutAction.ExportPage => ExportAfterSelection(),
            PageFlyoutAction.ExportAllPages => ExportAll(),
            PageFlyoutAction.CheckForIssues => CheckForIssues(),
            PageFlyoutAction.CheckForCachesInSync => CheckCachesInSync(),
            _ => Task.CompletedTask
        };

        await task;
    }
    
    /// <summary>
    /// Builds a new command on each call, capturing this action and page. Running it is the same as
    /// calling ExecutePageAction with them.
    /// </summary>
    public IAsyncRelayCommand GetCommand(PageAction action, EditorPage page) => new AsyncRelayCommand(() => ExecutePageAction(action, page));
    
    public IAsyncRelayCommand GetCommand(PageFlyoutAction action) => new AsyncRelayCommand(() => ExecutePageAction(action));
}
