/*
 * Stands in for the page action controller with actions that have no effect. The class is partial
 * because the MVVM toolkit's source generator adds a command property for each method marked
 * RelayCommand. The ObservableObject base supplies property change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// Page actions that do nothing: every method finishes at once and sends no message, and every
/// command runs that method, so menus can still bind to the commands.
/// </summary>
public partial class EmptyPageActionController(IMessenger messenger) : ObservableObject, IPageActionController
{
    public IMessenger Messenger { get; } = messenger;

    /// <summary>
    /// The generator turns this into an AddCommand property wrapping the method, and does the same
    /// for each attributed method below.
    /// </summary>
    [RelayCommand]
    public Task Add() => Task.CompletedTask;

    /// <summary>
    /// Methods taking a page yield commands whose command parameter is passed through as that
    /// EditorPage.
    /// </summary>
    [RelayCommand]
    public Task Analyse(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task CheckCachesInSync() => Task.CompletedTask;

    [RelayCommand]
    public Task CheckForIssues() => Task.CompletedTask;

    [RelayCommand]
    public Task Clear(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task ExportAfterSelection() => Task.CompletedTask;

    [RelayCommand]
    public Task Export(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task ExportAll() => Task.CompletedTask;

    [RelayCommand]
    public Task Import() => Task.CompletedTask;

    [RelayCommand]
    public Task LoadGlobalConfiguration() => Task.CompletedTask;

    [RelayCommand]
    public Task Remove(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task RemoveAfterSelection() => Task.CompletedTask;

    [RelayCommand]
    public Task SetExecutionOrder(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task ShowIssues(EditorPage page) => Task.CompletedTask;

    [RelayCommand]
    public Task ShowPageProperties(EditorPage page) => Task.CompletedTask;

    /// <summary>
    /// The ExecutePageAction overloads carry no attribute, so no commands are generated for them;
    /// GetCommand wraps them instead.
    /// </summary>
    public Task ExecutePageAction(PageFlyoutAction action) => Task.CompletedTask;

    public Task ExecutePageAction(PageAction action, EditorPage page) => Task.CompletedTask;

    public Task Load(EditorPage page, IEditorWorkspaceManager workspaceManager) => Task.CompletedTask;

    /// <summary>
    /// Each call builds a new command that captures this action and page, so it ignores any command
    /// parameter.
    /// </summary>
    public IAsyncRelayCommand GetCommand(PageAction action, EditorPage page) => new AsyncRelayCommand(() => ExecutePageAction(action, page));

    public IAsyncRelayCommand GetCommand(PageFlyoutAction action) => new AsyncRelayCommand(() => ExecutePageAction(action));
}
