/*
 * Shows the page service's available pages in the pages flyout through a filtered WPF view, using
 * the base's PagesFilter. No sort is added, so pages keep the source collection's order. Building
 * the view and refreshing it both go through the dispatcher service, since a WPF CollectionView
 * belongs to the thread it was created on.
 */
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Models;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// <see cref="PagesFlyoutViewModel"/>, with additional WPF CollectionView
/// </summary>
public partial class PagesFlyoutWpfViewModel : PagesFlyoutViewModel
{
    #region Fields, Properties and Constructors

    private readonly IDispatcherService _DispatcherService;

    [ObservableProperty]
    private ICollectionView _AvailablePagesView;

    public PagesFlyoutWpfViewModel(ICacheService macroEditorCacheService, IEditorPageSearchService searchService, IPageService pageService,
                                 IPageActionController pageActionController, IMessenger messenger, IDispatcherService dispatcherService)
        : base(macroEditorCacheService, searchService, pageService, pageActionController, messenger)
    {
        _DispatcherService = dispatcherService;

        // _DispatcherService is assigned first because this initialisation and every later refresh
        // go through it.
        _DispatcherService.Invoke(() => InitialiseAvailablePages());
    }

    #endregion

    #region PagesFlyoutViewModel Implementation

    /// <summary>
    /// The view is the shared default view of _PageService.AvailablePages, so the filter set here
    /// applies to every control bound directly to that collection.
    /// </summary>
    protected override void InitialiseAvailablePages()
    {
        // Create the view over the available pages
        AvailablePagesView = CollectionViewSource.GetDefaultView(_PageService.AvailablePages);

        // Apply the built in pages filter
        AvailablePagesView.Filter = PagesFilter;
    }

    protected override void UpdateAvailablePages()
    {
        // The null-conditional covers a refresh requested before the view has been created.
        _DispatcherService.Invoke(() =>
        {
            // Refresh the view - in-case any pages were added or changed
            AvailablePagesView?.Refresh();
        });
    }

    #endregion
}
