/*
 * Makes flyout menu view models on demand. Each call gets a fresh manager service from the
 * injected service factory. The window host service and messenger are the same instances in every
 * menu it creates.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels
{
    public class EditorItemFlyoutMenuViewModelFactory : IEditorItemFlyoutMenuViewModelFactory
    {
        private readonly IEditorItemFlyoutViewModelManagerServiceFactory _ServiceFactory;
        private readonly IEditorWindowHostService _WindowHostService;
        private readonly IMessenger _Messenger;

        public EditorItemFlyoutMenuViewModelFactory(
            IEditorItemFlyoutViewModelManagerServiceFactory serviceFactory,
            IEditorWindowHostService windowHostService,
            IMessenger messenger)
        {
            _ServiceFactory = serviceFactory;
            _WindowHostService = windowHostService;
            _Messenger = messenger;
        }

        public IEditorItemFlyoutMenuViewModel CreateViewModel()
        {
            // Called once per view model, so menus never share a manager service.
            var service = _ServiceFactory.GetService();
            return new EditorItemFlyoutMenuViewModel(service, _WindowHostService, _Messenger);
        }
    }
}
