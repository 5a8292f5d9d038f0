using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// A workspace service without workspaces: nothing is loaded or cached, so every lookup finds no
/// workspace. Item caches are read from the page itself, where they live.
/// </summary>
public class EmptyEditorWorkspaceService : IEditorWorkspaceService
{
    public IEditorWorkspaceManager? ActiveWorkspaceManager { get; }

    public void RegisterWorkspaceManager(IEditorWorkspaceManager workspaceManager) { }

    public void UnregisterWorkspaceManager(IEditorWorkspaceManager workspaceManager) { }

    public void CleanWorkspace() { }

    public EditorItemCache GetItemCache(EditorPage page) => page.LoadedCache!;

    public async Task<IEditorWorkspace?> LoadWorkspace(EditorPageWrapper pageWrapper, bool forceReload = false,
        bool finishLoading = true, IProgress<clsDateString>? progress = null)
    {
        await Task.CompletedTask;
        return null;
    }

    /// <summary>
    /// The result is null even though the type is non-nullable; no workspace can be created here.
    /// </summary>
    public async Task<IEditorWorkspace> LoadWorkspace(EditorPage page, bool forceReload = false, bool finishLoading = true,
        IProgress<clsDateString>? progress = null)
    {
        await Task.CompletedTask;
        return null!;
    }

    public async Task FinishLoading(IEditorWorkspace workspace)
    {
        await Task.CompletedTask;
    }

    public IEditorWorkspace CreateEmptyWorkspace() => null!;

    public List<DataKonfigTriggerMacro> GetTriggerMacros(EditorItemCache itemCache) => [];

    public IEditorWorkspace? GetWorkspace(EditorPage page) => null;

    /// <summary>
    /// Every Receive overload drops its message, as there is no workspace to refresh.
    /// </summary>
    public void Receive(RefreshItemReferencesMessage message) { }

    public void Receive(ActiveWorkspaceManagerChangedMessage message) { }

    public void Receive(RefreshDatakonfigInputsMessage message) { }
}
