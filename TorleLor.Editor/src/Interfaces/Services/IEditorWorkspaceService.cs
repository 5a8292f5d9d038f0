/*
 * Loads and keeps workspaces for editor pages and tracks the active workspace manager, which
 * managers register and unregister with. It receives messages to refresh item references, change
 * the active manager and refresh datakonfig inputs. Loading by wrapper may return null, while
 * loading by page may not. finishLoading defaults to true, and FinishLoading is exposed as a
 * separate step.
 */
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorWorkspaceService : IRecipient<RefreshItemReferencesMessage>,
    IRecipient<ActiveWorkspaceManagerChangedMessage>, IRecipient<RefreshDatakonfigInputsMessage>
{
    IEditorWorkspaceManager? ActiveWorkspaceManager { get; }
    void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager);
    void UnregisterWorkspaceManager(IEditorWorkspaceManager workspaceManager);

    void CleanWorkspace();
    EditorItemCache GetItemCache(EditorPage page);

    Task<IEditorWorkspace?> LoadWorkspace(EditorPageWrapper pageWrapper, bool forceReload = false,
        bool finishLoading = true, IProgress<clsDateString>? progress = null);

    Task<IEditorWorkspace> LoadWorkspace(EditorPage page, bool forceReload = false, bool finishLoading = true,
        IProgress<clsDateString>? progress = null);

    Task FinishLoading(IEditorWorkspace workspace);
    IEditorWorkspace CreateEmptyWorkspace();

    List<DataKonfigTriggerMacro> GetTriggerMacros(EditorItemCache itemCache);

    IEditorWorkspace? GetWorkspace(EditorPage page);
}
