/*
 * Declares the store of editor pages: a bindable AvailablePages collection, activity counts per
 * WorkspaceActivityType, and async operations to create, load, add, update and remove pages.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Interfaces.Services;
public interface IPageService
{
    Dictionary<WorkspaceActivityType, int> ActivityTrackingDictionary { get; }
    ObservableCollection<EditorPage> AvailablePages { get; }
    Task<EditorPage> CreatePage();
    Task LoadPages(bool clearCollection = false);
    /// <summary>
    /// The returned cache is nullable, so callers must handle a null result.
    /// </summary>
    Task<EditorItemCache?> LoadPageContent(EditorPage page, bool reloadIfLoadedAlready = false, bool setCacheReference = true);
    Task<bool> AddPage(EditorPage item, bool isAlreadyCheckedForDuplicates = false);
    Task<bool> AddExistingPagesFromPayload(List<EditorPageDto> pageDTOs);
    Task<bool> UpdatePageProperties(EditorPage item);
    Task<bool> TryRemoveMacroEditorPageByName(string pageName);
    Task<bool> RemovePage(EditorPage page);
}
