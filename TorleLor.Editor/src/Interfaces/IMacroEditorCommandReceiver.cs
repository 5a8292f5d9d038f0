/*
 * Asynchronous editor commands: save, switch workspaces, add, export, import, update, remove,
 * reload and clear pages, check cache sync and check issues. Every member returns a Task.
 */
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces;

public interface IMacroEditorCommandReceiver
{
    Task Save();
    Task EditorItemCacheUpdated();
    Task ChangeWorkspace(ChangeEditorWorkspaceData instruction);
    Task WorkspaceChanged(ChangeEditorWorkspaceData instruction);
    Task AddPage(EditorPage page);
    Task ExportPage(EditorPage page);
    Task ExportAllPages();
    Task ImportPage();
    Task UpdatePageProperties(EditorPage page);
    Task RemovePage(EditorPage page);
    Task ReloadPage(EditorPageWrapper wrapper);
    Task ClearPage(EditorPageWrapper wrapper);
    
    Task CheckCachesInSync();
    Task CheckForIssues();
    Task ShowIssuesForPage(EditorPage page);
}
