/*
 * Implements the page service with no behaviour. Both collections start empty and nothing here
 * fills them. Each method does no work and reports failure with false or null, and LoadPages
 * returns without loading anything.
 */
namespace TorleLor.Client.Library.Services.Empty;

using System.Collections.ObjectModel;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;

public class EmptyPageService : IPageService
{
    /// <summary>
    /// Each property is created once per instance, so callers get a usable empty dictionary and
    /// collection rather than null.
    /// </summary>
    public Dictionary<WorkspaceActivityType, int> ActivityTrackingDictionary { get; } = new();
    public ObservableCollection<EditorPage> AvailablePages { get; } = new();

    public async Task<bool> AddExistingPagesFromPayload(List<EditorPageDto> pageDTOs)
    {
        // Awaiting an already completed task keeps the async signature, and the method finishes
        // synchronously.
        await Task.CompletedTask;
        return false;
    }

    public async Task<bool> AddPage(EditorPage item, bool isAlreadyCheckedForDuplicates = false)
    {
        await Task.CompletedTask;
        return false;
    }

    /// <summary>
    /// Returns null, so callers must handle the no-page case.
    /// </summary>
    public async Task<EditorPage?> CreatePage()
    {
        await Task.CompletedTask;
        return null;
    }

    public async Task<EditorItemCache?> LoadPageContent(EditorPage page, bool reloadIfLoadedAlready = false, bool setCacheReference = true)
    {
        await Task.CompletedTask;
        return null;
    }

    public async Task LoadPages(bool clearCollection = false)
    {
        await Task.CompletedTask;
    }

    public async Task<bool> RemovePage(EditorPage page)
    {
        await Task.CompletedTask;
        return false;
    }

    public async Task<bool> TryRemoveMacroEditorPageByName(string pageName)
    {
        await Task.CompletedTask;
        return false;
    }

    public async Task<bool> UpdatePageProperties(EditorPage item)
    {
        await Task.CompletedTask;
        return false;
    }
}
