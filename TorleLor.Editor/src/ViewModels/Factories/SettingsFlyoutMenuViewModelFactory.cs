/*
 * Builds settings flyout view models. Each CreateViewModel call asks the injected service factory
 * for a service and passes it, with the shared messenger, to a new SettingsFlyoutViewModel.
 */
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels.Factories
{
    public class SettingsFlyoutMenuViewModelFactory : ISettingsFlyoutMenuViewModelFactory
    {
        private readonly IEditorSettingsFlyoutViewModelManagerServiceFactory _ServiceFactory;
        private readonly IMessenger _Messenger;

        public SettingsFlyoutMenuViewModelFactory(IEditorSettingsFlyoutViewModelManagerServiceFactory serviceFactory, IMessenger messenger)
        {
            _ServiceFactory = serviceFactory;
            _Messenger = messenger;
        }

        public ISettingsFlyoutMenuViewModel CreateViewModel()
        {
            // The service is fetched on every call rather than once in the constructor.
            var service = _ServiceFactory.GetService();
            return new SettingsFlyoutViewModel(service, _Messenger);
        }
    }
}
