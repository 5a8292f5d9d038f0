/*
 * Tracks which editor page wrappers are open and which parent name each wrapper is registered
 * under. ActivePages holds the open wrappers, and _PagesAndParents maps wrappers to parent
 * strings. Both lookups go through FindActivePage, which matches by workspace type and page rather
 * than by wrapper instance. This lets a different wrapper for the same page find an existing
 * entry. The global configuration workspace counts as one page: any wrapper of that type matches
 * any other.
 */
using System.Collections.ObjectModel;
using System.Linq;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public class ActivePagesService :IActivePagesService
{
    /// <summary>
    /// ObservableCollection raises change notifications, so views bound to it update on Add and
    /// Remove.
    /// </summary>
    public ObservableCollection<EditorPageWrapper> ActivePages { get; } = new();
    private readonly Dictionary<EditorPageWrapper, string> _PagesAndParents = new();

    public void AddToActivePages(EditorPageWrapper wrapper)
    {
        ActivePages.Add(wrapper);
    }

    public bool ContainsActivePage(EditorPageWrapper wrapper)
    {
        bool result;
        // Global configuration wrappers carry no page to compare, so any open one counts as a
        // match.
        if (wrapper.WorkspaceType == WorkspaceType.GlobalConfiguration)
            result = ActivePages.Any(x => x.WorkspaceType == WorkspaceType.GlobalConfiguration);
        else
        {
            var page = wrapper.Page;
            if (page is null) return false;
            // A wrapper with a null Page never matches here, because ?? false turns it into false.
            result = ActivePages.Any(x => x.Page?.Equals(page) ?? false);
        }
        return result;
    }

    public void RemoveFromActivePages(EditorPageWrapper wrapper)
    {
        // Global configuration pages are never removed through this method.
        if (wrapper.WorkspaceType == WorkspaceType.GlobalConfiguration) return;
        var page = wrapper.Page;
        if(page is null) return;
        
        var toRemove = ActivePages.FirstOrDefault(x => x.Page?.Equals(page) ?? false);
        if(toRemove is null) return;

        ActivePages.Remove(toRemove);
            // The parent entry is removed under the wrapper instance found in ActivePages, not
            // under the argument.
            _PagesAndParents.Remove(toRemove);
    }

    public bool TryGetParent(EditorPageWrapper pageWrapper, out string? parent)
    {
        parent = null;
        // The stored key may be a different wrapper instance for the same page, so it is located
        // by type and page first.
        var key = FindWrapperKey(pageWrapper);
        if (key is null) return false;

        var result = _PagesAndParents.TryGetValue(key, out parent);
        return result;
    }

    public void RegisterParent(EditorPageWrapper pageWrapper, string parent)
    {
        var key = FindWrapperKey(pageWrapper);
        // Dropping any older key for the same page keeps one parent entry per page before storing
        // under the new wrapper.
        if(key is not null) _PagesAndParents.Remove(key);
            
        _PagesAndParents[pageWrapper] = parent;
        System.Diagnostics.Trace.TraceInformation($"Parent for page wrapper {pageWrapper.Header} is now {parent}");
    }

    public void UnregisterParent(EditorPageWrapper pageWrapper, string oldParent)
    {
        var key = FindWrapperKey(pageWrapper);
        if (key is null) return;
        if(!_PagesAndParents.TryGetValue(key,out string? outvalue)) return;

        // The entry is removed only if it still holds oldParent, so a late unregister leaves a
        // newer registration in place.
        if (outvalue != oldParent) return;

        _PagesAndParents.Remove(key);
        System.Diagnostics.Trace.TraceInformation($"Parent for page wrapper {pageWrapper.Header} is not {oldParent} anymore");
    }

    private EditorPageWrapper? FindWrapperKey(EditorPageWrapper pageWrapper)
    {
        WorkspaceType workspaceType = pageWrapper.WorkspaceType;
        EditorPage? page = pageWrapper.Page;

        var foundPageWrapper = FindActivePage(_PagesAndParents.Keys, workspaceType, page);

        return foundPageWrapper;
    }

    public EditorPageWrapper? FindActivePage(WorkspaceType workspaceType, EditorPage? page = null)
    {
        return FindActivePage(ActivePages, workspaceType, page);
    }

    public EditorPageWrapper? FindActivePage(IEnumerable<EditorPageWrapper> wrapperCollection, WorkspaceType workspaceType, EditorPage? page = null)
    {
        EditorPageWrapper? result = null;
        // Workspace types other than GlobalConfiguration and Page fall through and return null.
        switch (workspaceType)
        {
            case WorkspaceType.GlobalConfiguration:
                result = wrapperCollection.FirstOrDefault(x => x.WorkspaceType == WorkspaceType.GlobalConfiguration);
                break;
            case WorkspaceType.Page:
                // Page entries match only when the type is Page and EditorPage.AreEqual holds for
                // the two pages.
                result = wrapperCollection.FirstOrDefault(x => x.WorkspaceType == WorkspaceType.Page && EditorPage.AreEqual(x.Page, page));
                break;
        }

        return result;
    }
}
