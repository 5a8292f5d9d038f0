/*
 * Keeps the cache, messenger and dispatcher services and gives them to a new
 * VariablesFlyoutWpfViewModel each time one is requested.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels.Factories
{
    public class VariablesFlyoutViewModelFactory(ICacheService macroEditorCacheService,
        IMessenger messenger, IDispatcherService dispatcherService) : IVariablesFlyoutViewModelFactory
    {
        private readonly ICacheService _MacroEditorCacheService = macroEditorCacheService;
        private readonly IMessenger _Messenger = messenger;
        private readonly IDispatcherService _DispatcherService = dispatcherService;

        public VariablesFlyoutViewModel CreateViewModel()
        {
            // Each call returns a fresh instance whose constructor builds its filtered collection
            // view through the dispatcher.
            return new VariablesFlyoutWpfViewModel(_MacroEditorCacheService, _Messenger, _DispatcherService);
        }
    }
}
