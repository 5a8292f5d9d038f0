/*
 * Base view model for a pages flyout menu that holds the menu options, the selected page and the
 * filter state used to decide which pages are listed. Derived classes build their page lists in
 * InitialiseAvailablePages and UpdateAvailablePages, and PagesFilter is the predicate they can
 * apply. Editing the filter string, a search update or a page-list update calls these hooks again.
 * Selecting a page sends a ChangeWorkspaceMessage to open it. Menu options and page actions are
 * passed to the page action controller, and the selection is then cleared.
 */
using CommunityToolkit.Mvvm.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Flyouts;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Editor.ViewModels.Flyouts;

public abstract partial class PagesFlyoutViewModel : ItemMenuFlyoutViewModel,
    IRecipient<EditorPageSearchUpdateMessage>,
    IRecipient<AvailablePagesUpdatedMessage>
{
    protected readonly ICacheService _MacroEditorCacheService;
    protected readonly IEditorPageSearchService _SearchService;
    protected readonly IPageService _PageService;
    protected readonly IPageActionController _PageActionController;

    [ObservableProperty]
    private ObservableCollection<PageFlyoutMenuOption> _FlyoutOptions;

    [ObservableProperty]
    private EditorPage? _SelectedEditorPage;

    /// <summary>
    /// When false, the privilege toggle is ignored and PagesFilter hides every page that needs high
    /// privileges.
    /// </summary>
    [ObservableProperty]
    private bool _HasHighPrivileges = true;

    /// <summary>
    /// When true, PagesFilter narrows the list to pages that need high privileges instead of adding
    /// them.
    /// </summary>
    [ObservableProperty]
    private bool _ShowPagesWithHighPrivileges = false;

    [ObservableProperty]
    private string _PageFilterString = string.Empty;

    /// <summary>
    /// Kept in step with PageFilterString by OnPageFilterStringChanged; PagesFilter works from the
    /// string itself rather than this flag.
    /// </summary>
    [ObservableProperty]
    private bool _IsPageStringFilterActive;

    /// <summary>
    /// When true, a page is listed only if its loaded cache matches the search service's current
    /// string and type.
    /// </summary>
    [ObservableProperty]
    private bool _IsPageSearchActive;


    protected PagesFlyoutViewModel(ICacheService macroEditorCacheService,
                                   IEditorPageSearchService searchService,
                                   IPageService pageService,
                                   IPageActionController pageActionController,
                                   IMessenger messenger)
        : base(messenger)
    {
        _MacroEditorCacheService = macroEditorCacheService;
        _SearchService = searchService;
        _PageService = pageService;
        _PageActionController = pageActionController;

        // The options go into a new collection, so each view model instance has its own list.
        ObservableCollection<PageFlyoutMenuOption> menuItems = [];

        foreach (PageFlyoutMenuOption menuOption in FlyoutMenuItems.GetPageMenuActions())
        {
            menuItems.Add(menuOption);
        }

        FlyoutOptions = menuItems;
    }


    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.Pages;


    [RelayCommand]
    private void ToggleShowPagesWithHighPrivileges()
    {
        // This guard keeps the high-privilege-only view from being switched on when the user
        // cannot see such pages.
        if (!HasHighPrivileges)
        {
            return;
        }

        ShowPagesWithHighPrivileges = !ShowPagesWithHighPrivileges;
    }

    [RelayCommand]
    private async Task ExecutePageMenuOption(PageFlyoutMenuOption option)
    {
        // A null command parameter is ignored.
        if (option == null)
        {
            return;
        }

        PageFlyoutAction action = option.FlyoutAction;

        Trace.TraceInformation($"Page menu option '{action}' was selected");

        await _PageActionController.ExecutePageAction(action);

        // The selection is cleared only after the action finishes; if the action throws, the page
        // stays selected.
        ResetPageSelection();
    }

    [RelayCommand]
    private async Task ExecutePageAction(PageAction action)
    {
        // The selection is read once so that the log line and the action use the same page.
        var selectedPage = SelectedEditorPage;

        if (selectedPage == null)
        {
            return;
        }

        Trace.TraceInformation($"Page menu option '{action}' for page '{selectedPage.PageHeader}' was selected");

        await _PageActionController.ExecutePageAction(action, selectedPage);

        ResetPageSelection();
    }


    private void ResetPageSelection()
    {
        // Setting null calls OnSelectedEditorPageChanged, which returns early, so no workspace
        // change is sent.
        SelectedEditorPage = null;
    }


    protected abstract void InitialiseAvailablePages();

    protected abstract void UpdateAvailablePages();

    /// <summary>
    /// The privilege checks run first, and then the text and search filters must both pass when
    /// active. Example: with filter "log" and search active, a page "Login" whose cache has no
    /// match is rejected.
    /// </summary>
    protected bool PagesFilter(object item)
    {
        if (item is not EditorPage page)
        {
            return false;
        }

        if (page.NeedsHighPrivileges && !HasHighPrivileges)
        {
            return false;
        }

        // If this view were on without high privileges, every page would be hidden: pages needing
        // privileges fail the check above and all others fail here.
        if (ShowPagesWithHighPrivileges && !page.NeedsHighPrivileges)
        {
            return false;
        }

        string pageFilerString = PageFilterString;
        // A null or whitespace-only string means no text filtering; matching is a case-insensitive
        // substring test on the page header.
        bool isPageStringFilteringActive = !string.IsNullOrWhiteSpace(pageFilerString);
        bool pageHeaderMatchesFilterString = isPageStringFilteringActive && page.PageHeader.Contains(pageFilerString, StringComparison.OrdinalIgnoreCase);

        bool isPageSearchFilterActive = IsPageSearchActive;
        bool pageSearchAppliesToPage = isPageSearchFilterActive && DoesSearchApplyToPage(page);

        // With neither filter active, every page that passes the privilege checks is shown.
        if (!isPageStringFilteringActive && !isPageSearchFilterActive)
        {
            return true;
        }

        if (isPageStringFilteringActive && !pageHeaderMatchesFilterString)
        {
            return false;
        }
        if (isPageSearchFilterActive && !pageSearchAppliesToPage)
        {
            return false;
        }

        return true;
    }

    private bool DoesSearchApplyToPage(EditorPage page)
    {
        string pageSearchString = _SearchService.PageSearchFilterString;
        SearchType pageSearchType = _SearchService.PageSearchType;
        var editorItemCache = page.LoadedCache;

        // While a search is active, pages whose cache is not loaded stay hidden.
        if (editorItemCache == null)
        {
            return false;   // If the cache is not loaded, it does not apply
        }

        // Everywhere checks data-configuration entries before macros and stops at the first entry
        // that matches.
        return pageSearchType switch
        {
            SearchType.Unset => false,
            SearchType.Everywhere => editorItemCache.DataKonfigData.Values.Any(x => x.DoesFilterStringMatch(pageSearchString))
                                     || editorItemCache.MacroData.Values.Any(x => x.DoesFilterStringMatch(pageSearchString)),
            SearchType.Macros => editorItemCache.MacroData.Values.Any(x => x.DoesFilterStringMatch(pageSearchString)),
            SearchType.DKs => editorItemCache.DataKonfigData.Values.Any(x => x.DoesFilterStringMatch(pageSearchString)),
            _ => false
        };
    }


    partial void OnPageFilterStringChanged(string value)
    {
        IsPageStringFilterActive = !string.IsNullOrWhiteSpace(value); // Since there is no 'OnIsPageStringFilterActiveChanged', update the IsStringFilterActive here to avoid setting it everywhere 'PageFilterString' is changed

        // Every change to the text, including each keystroke, filters the pages again.
        UpdateAvailablePages();
    }

    partial void OnSelectedEditorPageChanged(EditorPage? value)
    {
        if (value == null)
        {
            return;
        }
        Trace.TraceInformation($"Page '{value.PageHeader}' was selected");
        // Also notify the ViewModel that the page is selected
        Messenger.Send(new ChangeWorkspaceMessage(new ChangeEditorWorkspaceData(WorkspaceType.Page, value, workspaceManager: WorkspaceManager)));
    }

    public void Receive(EditorPageSearchUpdateMessage message) => UpdateAvailablePages();

    public void Receive(AvailablePagesUpdatedMessage message)
    {
        // The page list is rebuilt only when the collection changed, but it is filtered again
        // every time.
        if (message.CollectionWasUpdated)
        {
            InitialiseAvailablePages();
        }
        UpdateAvailablePages();
    }
}
