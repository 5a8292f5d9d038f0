using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// A history service that keeps nothing: registering hands out a fresh history that is not
/// tracked, and saving never reaches the api.
/// </summary>
public class EmptyEditorWorkspaceHistoryService : IEditorWorkspaceHistoryService
{
    public Dictionary<IEditorWorkspace, IEditorWorkspaceHistory> RegisteredWorkspaces { get; } = [];

    public void ClearHistories() { }

    public IEditorWorkspaceHistory Register(IEditorWorkspace workspace) => new EditorWorkspaceHistory(workspace);

    public async Task<bool> SaveHistory(EditorPage page, IEditorWorkspace workspace)
    {
        await Task.CompletedTask;
        return false;
    }

    public void Unregister(IEditorWorkspace workspace, bool clear = false) { }
}
