/*
 * Declares a service that keeps one history per registered workspace in a dictionary. Register
 * returns that history, Unregister takes an optional clear flag, and SaveHistory saves
 * asynchronously for a page and reports success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;
public interface IEditorWorkspaceHistoryService
{
    Dictionary<IEditorWorkspace, IEditorWorkspaceHistory> RegisteredWorkspaces { get; }
    void ClearHistories();
    IEditorWorkspaceHistory Register(IEditorWorkspace workspace);
    Task<bool> SaveHistory(EditorPage page, IEditorWorkspace workspace);
    void Unregister(IEditorWorkspace workspace, bool clear = false);
}
