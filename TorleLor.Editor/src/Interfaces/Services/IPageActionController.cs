/*
 * Declares the page operations of the editor. Each operation is offered both as an awaitable
 * method and as a bindable relay command of the same name. Commands typed with EditorPage take the
 * target page as their command parameter, while the untyped ones take none. An action can also be
 * run by enum value through ExecutePageAction, or turned into a command through GetCommand.
 * PageAction needs a page for this, and PageFlyoutAction does not. A messenger is exposed for
 * exchanging messages with other components.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Threading.Tasks;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;
public interface IPageActionController
{
    IMessenger Messenger { get; }

    IAsyncRelayCommand AddCommand { get; }
    IAsyncRelayCommand<EditorPage> AnalyseCommand { get; }
    IAsyncRelayCommand CheckCachesInSyncCommand { get; }
    IAsyncRelayCommand CheckForIssuesCommand { get; }
    IAsyncRelayCommand<EditorPage> ClearCommand { get; }
    IAsyncRelayCommand ExportAfterSelectionCommand { get; }
    IAsyncRelayCommand<EditorPage> ExportCommand { get; }
    IAsyncRelayCommand ExportAllCommand { get; }
    IAsyncRelayCommand ImportCommand { get; }
    IAsyncRelayCommand LoadGlobalConfigurationCommand { get; }
    IAsyncRelayCommand<EditorPage> RemoveCommand { get; }
    IAsyncRelayCommand RemoveAfterSelectionCommand { get; }
    IAsyncRelayCommand<EditorPage> SetExecutionOrderCommand { get; }
    IAsyncRelayCommand<EditorPage> ShowIssuesCommand { get; }
    IAsyncRelayCommand<EditorPage> ShowPagePropertiesCommand { get; }

    Task Add();
    Task Analyse(EditorPage page);
    Task CheckCachesInSync();
    Task CheckForIssues();
    Task Clear(EditorPage page);
    Task ExecutePageAction(PageFlyoutAction action);
    Task ExecutePageAction(PageAction action, EditorPage page);
    Task ExportAfterSelection();
    Task Export(EditorPage page);
    Task ExportAll();
    Task Import();
    /// <summary>
    /// Load takes a workspace manager along with the page. It is the only page operation here
    /// without a matching command.
    /// </summary>
    Task Load(EditorPage page, IEditorWorkspaceManager workspaceManager);
    Task LoadGlobalConfiguration();
    Task Remove(EditorPage page);
    Task RemoveAfterSelection();
    Task SetExecutionOrder(EditorPage page);
    Task ShowIssues(EditorPage page);
    Task ShowPageProperties(EditorPage page);

    IAsyncRelayCommand GetCommand(PageAction action, EditorPage page);
    IAsyncRelayCommand GetCommand(PageFlyoutAction action);
}
