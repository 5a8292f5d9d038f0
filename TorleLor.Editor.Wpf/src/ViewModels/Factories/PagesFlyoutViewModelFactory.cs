/*
 * Keeps the page-flyout services it is given and hands them to a new PagesFlyoutWpfViewModel on
 * each call. Every view model it creates shares the same service instances.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels.Factories
{
    public class PagesFlyoutViewModelFactory(ICacheService macroEditorCacheService, IEditorPageSearchService searchService,
        IPageActionController pageActionController, IPageService pageService, IMessenger messenger, IDispatcherService dispatcherService)
        : IPagesFlyoutViewModelFactory
    {
        private readonly ICacheService _MacroEditorCacheService = macroEditorCacheService;
        private readonly IEditorPageSearchService _SearchService = searchService;
        private readonly IPageActionController _PageActionController = pageActionController;
        private readonly IPageService _PageService = pageService;
        private readonly IMessenger _Messenger = messenger;
        private readonly IDispatcherService _DispatcherService = dispatcherService;

        public PagesFlyoutViewModel CreateViewModel()
        {
            // The view model takes the page service before the page action controller, the reverse
            // of this factory's own parameter order, so keep these two arguments matched by type
            // when editing.
            return new PagesFlyoutWpfViewModel(_MacroEditorCacheService, _SearchService, _PageService, _PageActionController,
                _Messenger, _DispatcherService);
        }
    }
}
