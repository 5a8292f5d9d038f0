/*
 * Presents the available pages as a view sorted by PageHeader and narrowed by the user's search
 * text. Changing PageFilterString fires the generated change hook, which refreshes the view so
 * PagesFilter runs again against each page with the new text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.ComponentModel;
using System.Windows.Data;

namespace TorleLor.Editor.ViewModels;

/// <summary>
/// Inherited <see cref="PageSelectionViewModel"/>, but with additional initialisation for WPF CollectionView
/// which contains enhanced elements like filtering and grouping
/// </summary>
public partial class PageSelectionWpfViewModel : PageSelectionViewModel
{
    #region Fields, Properties and Constructors

    [ObservableProperty]
    private ICollectionView _AvailablePagesView;

    [ObservableProperty]
    private string _PageFilterString = string.Empty;

    public PageSelectionWpfViewModel(IPageService pageService, IMessenger messenger) : base(pageService, messenger) 
    {
        // This is the shared default view of AvailablePages, so the sort and filter also apply to
        // any control bound directly to that collection.
        AvailablePagesView = CollectionViewSource.GetDefaultView(AvailablePages);
        AvailablePagesView.SortDescriptions.Add(new SortDescription(nameof(EditorPage.PageHeader), ListSortDirection.Ascending));
        AvailablePagesView.Filter = PagesFilter;
    }

    #endregion

    #region Filter logic

    /// <summary>
    /// Filters out items in the custom search (filter) Windows control box for Pages
    /// </summary>
    /// <param name="item"><see cref="EditorPage"/></param>
    /// <returns><see cref="bool"/></returns>
    protected bool PagesFilter(object item)
    {
        // Anything that is not an EditorPage is hidden from the list.
        if(item is not EditorPage newPage)
            return false;

        var filterValue = PageFilterString;
        bool pageFilterHasInput = !string.IsNullOrWhiteSpace(filterValue);

        var pageHeaderCheck = pageFilterHasInput && newPage.PageHeader.Contains(filterValue, StringComparison.OrdinalIgnoreCase);

        // Empty or whitespace-only search text shows every page. Otherwise a page stays only if
        // its header contains the text, ignoring case; for example "mot" keeps "Motor Setup". The
        // text is not trimmed, so " mot" needs that leading space in the header.
        if (!pageFilterHasInput)
            return true;
        else if (pageFilterHasInput && !pageHeaderCheck)
            return false;

        return true;
    }

    /// <summary>
    /// Refreshes 'Available' Pages Collection
    /// </summary>
    partial void OnPageFilterStringChanged(string value)
    {
        // The generated hook runs after the field is set, so the refresh reads the new search
        // text.
        AvailablePagesView!.Refresh();
    }

    #endregion
}
