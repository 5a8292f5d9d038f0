/*
 * Keeps the editor's page list in step with a remote simulation API for one fixed user. Pages are
 * created, bulk-imported, listed, loaded and deleted through ISimulationApiService.EditorPages,
 * and successful results are mirrored into the AvailablePages collection. Every change to that
 * collection runs through the dispatcher service, so bound UI sees it on the dispatcher's thread.
 * Each API call returns a OneOf whose first case is success; the other cases go through
 * HandleServiceIssues, which logs errors and shows a toast. User prompts and toasts both go
 * through the dialog service.
 */
using System.Collections.ObjectModel;
using AutoMapper;
using OneOf;
using OneOf.Types;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.ReturnValues;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Editor.Services;

public class ApiPageService : IPageService
{
    private readonly ISimulationApiService _SimulationApiService;
    private readonly IMapper _Mapper;
    private readonly IBasicDialogService _DialogService;
    private readonly ILoggingManager _LoggingManager;
    private readonly IDispatcherService _DispatcherService;
    private readonly IEditorPageMappingService _PageMappingService;

    public ObservableCollection<EditorPage> AvailablePages { get; private set; } = new();
    public Dictionary<WorkspaceActivityType, int> ActivityTrackingDictionary { get; private set; } = new();

    public ApiPageService(ISimulationApiService simulationApiService, IMapper mapper, IBasicDialogService dialogService, ILoggingManager loggingManager, IDispatcherService dispatcherService, IEditorPageMappingService pageMappingService)
    {
        _SimulationApiService = simulationApiService;
        _Mapper = mapper;
        _DialogService = dialogService;
        _LoggingManager = loggingManager;
        _DispatcherService = dispatcherService;
        _PageMappingService = pageMappingService;

        // Recreates the collection inside a dispatcher call, so the instance the UI binds to is
        // created through the dispatcher before any page is added; it replaces the instance from
        // the property initializer.
        _DispatcherService.Invoke(() => AvailablePages = new ObservableCollection<EditorPage>());
    }

    /// <summary>
    /// Creates the page on the server before touching local state, so a failed call leaves
    /// item.PageId and AvailablePages unchanged. Passing true for isAlreadyCheckedForDuplicates
    /// skips the name check, which may otherwise rename item.
    /// </summary>
    public async Task<bool> AddPage(EditorPage item, bool isAlreadyCheckedForDuplicates = false)
    {
        if (item == null)
            return false;

        if (!isAlreadyCheckedForDuplicates)
        {
            var shouldContinue = await HandlePageWithSameName(item);
            if (!shouldContinue)
                return false;
        }

        var editorPageForCreation = _Mapper.Map<EditorPageForCreationDTO>(item);

        var apiResult = await _SimulationApiService.EditorPages.AddNewPageForUser(EditorConstants.UserIds.User1, editorPageForCreation);

        // T0 is success; the other cases end in a toast, plus a log entry for errors, and the
        // method returns false.
        if (apiResult.TryPickT0(out var createdPageResult, out var issuesDuringCreation) is false)
        {
            await HandleIssuesDuringPageCreation(issuesDuringCreation);
            return false;
        }

        // The server-assigned ID replaces the item's previous ID, so later loads and deletes
        // address the page that was just created.
        item.PageId = createdPageResult.Value.ID;
        // Giving a new page an empty cache instead of null makes LoadPageContent return that cache
        // without a server fetch unless a reload is requested.
        item.LoadedCache ??= new EditorItemCache();
        
        await _DispatcherService.InvokeAsync(() =>
        {
            AvailablePages?.Add(item);
        });

        return true;
    }
    
    /// <summary>
    /// Skips pages whose ID is already listed, creates the rest on the server together with their
    /// own ID, and then adds the mapped page locally. The first failed create returns false and
    /// stops the loop, while pages handled before it stay created and listed. A null list returns
    /// false and an empty one returns true.
    /// </summary>
    public async Task<bool> AddExistingPagesFromPayload(List<EditorPageDto> pageDTOs)
    {
        if (pageDTOs == null)
            return false;

        foreach (var pageDTO in pageDTOs)
        {
            var existingPage = AvailablePages.FirstOrDefault(x => x.PageId == pageDTO.ID);
            if (existingPage != null)
            {
                continue;
            }
            
            var editorPageForCreation = new EditorPageForCreationDTO(pageDTO.Header, pageDTO.Description, pageDTO.EditorItemCache);

            var apiResult = await _SimulationApiService.EditorPages.AddNewPageForUser(EditorConstants.UserIds.User1, pageDTO.ID, editorPageForCreation);

            if (apiResult.TryPickT0(out var createdPageResult, out var issuesDuringCreation) is false)
            {
                await HandleIssuesDuringPageCreation(issuesDuringCreation);
                return false;
            }

            var editorPage = _PageMappingService.ParseEditorPageDTOToEditorPage(pageDTO);
            if (editorPage == null)
            {
                continue;
            }

            await _DispatcherService.InvokeAsync(() =>
            {
                AvailablePages?.Add(editorPage);
            });
        }

        return true;
    }

    /// <summary>
    /// Returns true when the header is free, or once the user enters an unused name, which is then
    /// written to item.PageHeader; it returns false on cancel or invalid input. Matching is ordinal
    /// and case-sensitive, so "Intro" and "intro" do not clash here, unlike the lookup in
    /// TryRemoveMacroEditorPageByName.
    /// </summary>
    private async Task<bool> HandlePageWithSameName(EditorPage item)
    {
        var pageName = item.PageHeader;
        var pageWithSameName = AvailablePages.FirstOrDefault(x => string.Equals(x.PageHeader, pageName));

        if (pageWithSameName == null)
            return true;

        var pageNameExists = true;

        // Example: with "Intro" taken, entering "Intro" again still finds a match, so the prompt
        // repeats and names the last entry; entering "Intro 2" ends the loop. The prompt's default
        // text stays the original header throughout.
        while (pageNameExists)
        {
            var newNameResult = await _DialogService.SendUserInputRequest(
                $"A page with the name {pageName} already exists, please provide a different name",
                "Page name already exists",
                item.PageHeader
            );

            await newNameResult.Match(
                  _ => Task.CompletedTask
                , _ => ShowToastMessage("Cancelled")
                , _ => ShowToastMessage("Invalid input")
            ).ConfigureAwait(false);

            if (newNameResult.TryPickT0(out pageName, out var _) == false)
                return false;

            if (pageName == null)
                return false;

            // Blank or whitespace-only entries get a toast and a new prompt instead of ending the
            // rename.
            if (string.IsNullOrWhiteSpace(pageName))
            {
                await ShowToastMessage("Page name must have a value");
                continue;
            }

            pageWithSameName = AvailablePages.FirstOrDefault(x => string.Equals(x.PageHeader, pageName));

            if (pageWithSameName == null)
                pageNameExists = false;
        }

        item.PageHeader = pageName;
        return true;
    }

    /// <summary>
    /// Only builds a page from the prompted header: nothing is stored or sent, and AddPage is what
    /// gives it a server ID and lists it. Returns null on cancel, on invalid input or on a blank
    /// header.
    /// </summary>
    public async Task<EditorPage?> CreatePage()
    {
        var result = await _DialogService.SendUserInputRequest("Enter a header name for the new page: ", "Please enter page name", "");

        await result
            .Match(
                 _ => Task.CompletedTask
                 , _ => ShowToastMessage("Cancelled")
                 , _ => ShowToastMessage("Invalid input")
            ).ConfigureAwait(false);

        if (result.TryPickT0(out var pageName, out var _) == false)
            return null;

        var newPage = await CreateNewPage(pageName);
        return newPage;
    }

    private async Task<EditorPage?> CreateNewPage(string pageHeader)
    {
        if (String.IsNullOrWhiteSpace(pageHeader))
        {
            await ShowToastMessage("Page name can not be empty");
            return null;
        }

        var editorPage = EditorPage.Create(pageHeader, "");

        return editorPage;
    }

    /// <summary>
    /// Returns the cached content unless a reload is requested, and null when the call or the
    /// mapping fails. The page's cache is overwritten on success only when setCacheReference is
    /// true.
    /// </summary>
    public async Task<EditorItemCache> LoadPageContent(EditorPage page, bool reloadIfLoadedAlready = false, bool setCacheReference = true)
    {
        // Returns the very cache instance the page holds, so edits to the result change the page's
        // cache.
        if (page.LoadedCache != null && reloadIfLoadedAlready == false)
        {
            return page.LoadedCache;
        }

        var apiResult = await _SimulationApiService.EditorPages.GetSingleEditorPageForUser(EditorConstants.UserIds.User1, page.PageId);

        if (apiResult.TryPickT0(out var pageDTO, out var issues) is false)
        {
            await HandleServiceIssues(issues, "load page content");
            return null;
        }

        var receivedEditorCache = _Mapper.Map<EditorItemCache>(pageDTO.Value.EditorItemCache);

        if (receivedEditorCache == null)
            return null;

        // With setCacheReference false, a later call without a reload still returns the older
        // cache.
        if (setCacheReference)
            page.LoadedCache = receivedEditorCache;

        return receivedEditorCache;
    }

    /// <summary>
    /// Clearing happens only after the fetch succeeds, so a failed call leaves the list as it was.
    /// Without clearCollection, the fetched pages are appended after the existing ones with no ID
    /// check.
    /// </summary>
    public async Task LoadPages(bool clearCollection = false)
    {
        var apiResult = await _SimulationApiService.EditorPages.GetAllEditorPagesForUser(EditorConstants.UserIds.User1);

        if (apiResult.TryPickT0(out var pagesDTO, out var issues) is false)
        {
            await HandleServiceIssues(issues, "load page content");
            return;
        }

        if (clearCollection)
        {
            await _DispatcherService.InvokeAsync(() => AvailablePages.Clear());
        }

        var pageDTOs = pagesDTO.Value;

        var mappedPages = _PageMappingService.ParseEditorPageDTOsToEditorPages(pageDTOs);

        if (mappedPages == null)
            return;
        
        // The default string comparer sorts headers according to the current culture.
        mappedPages = mappedPages.OrderBy(x => x.PageHeader).ToList();
        
        foreach (var page in mappedPages)
        {
            await _DispatcherService.InvokeAsync(() => AvailablePages.Add(page));
        }
    }

    public async Task<bool> UpdatePageProperties(EditorPage item)
    {
        await Task.CompletedTask;

        return true;
    }

    /// <summary>
    /// The header match ignores case under the invariant culture; only the first match is removed,
    /// and false means nothing matched.
    /// </summary>
    public async Task<bool> TryRemoveMacroEditorPageByName(string pageName)
    {
        var foundPage = AvailablePages.FirstOrDefault(x => x.PageHeader.Equals(pageName, StringComparison.InvariantCultureIgnoreCase));

        if (foundPage == null)
            return false;

        return await RemovePage(foundPage);
    }

    public async Task<bool> RemovePage(EditorPage page)
    {
        var currentPageId = page.PageId;
        var userId = EditorConstants.UserIds.User1;

        var apiResult = await _SimulationApiService.EditorPages.DeletePageForUser(userId, currentPageId);

        if (apiResult.TryPickT0(out var success, out var issues) is false)
        {
            await HandleServiceIssues(issues, "remove page");
            return false;
        }

        return true;
    }

    private async Task HandleIssuesDuringPageCreation(OneOf<NoContent, Error<ErrorData>> possibleIssues)
    {
        await HandleServiceIssues(possibleIssues, "create new page");
    }

    /// <summary>
    /// The no-content case only shows a toast; an error is logged and then toasted, and both
    /// messages name the failed step through actionDescription.
    /// </summary>
    private async Task HandleServiceIssues(OneOf<NoContent, Error<ErrorData>> possibleIssues, string actionDescription)
    {
        await possibleIssues.Match(
              noContent => ShowToastMessage($"Received no content when trying to {actionDescription}")
            , error => HandleError(error, actionDescription)
        );
    }

    private async Task HandleError(Error<ErrorData> error, string actionDescription)
    {
        _LoggingManager.LogError(error);
        await ShowToastMessage($"Error while trying to {actionDescription}");
    }

    private async Task ShowToastMessage(string message)
    {
        await _DialogService.SendToast(message);
    }
}
