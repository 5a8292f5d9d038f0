/*
 * Tracks open page wrappers in an observable collection and registers a parent string for each
 * wrapper. FindActivePage looks up a wrapper by workspace type and an optional page; one overload
 * searches a collection the caller supplies. TryGetParent follows the Try pattern with an out
 * string.
 */
using System.Collections.ObjectModel;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;

public interface IActivePagesService
{
    ObservableCollection<EditorPageWrapper> ActivePages { get; }
    void AddToActivePages(EditorPageWrapper wrapper);
    bool ContainsActivePage(EditorPageWrapper wrapper);
    void RemoveFromActivePages(EditorPageWrapper wrapper);
    EditorPageWrapper? FindActivePage(WorkspaceType workspaceType, EditorPage? page = null);
    EditorPageWrapper? FindActivePage(IEnumerable<EditorPageWrapper> wrapperCollection, WorkspaceType workspaceType,
        EditorPage? page = null);
    
    bool TryGetParent(EditorPageWrapper pageWrapper, out string parent);
    void RegisterParent(EditorPageWrapper pageWrapper, string parent);
    void UnregisterParent(EditorPageWrapper pageWrapper, string oldParent);
}
