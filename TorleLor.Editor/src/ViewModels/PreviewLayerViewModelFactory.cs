/*
 * Builds preview layer view models, handing each new one the item creation, workspace, keyboard
 * and messenger services that the constructor stored. All view models from one factory share those
 * same service instances.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.ViewModels
{
    public class PreviewLayerViewModelFactory : IPreviewLayerViewModelFactory
    {
        private readonly IEditorItemCreationService _EditorItemCreationService;
        private readonly IEditorWorkspaceService _EditorWorkspaceService;
        private readonly IKeyboardService _KeyboardService;
        private readonly IMessenger _Messenger;

        public PreviewLayerViewModelFactory(IEditorItemCreationService editorItemCreationService, IEditorWorkspaceService editorWorkspaceService, IKeyboardService keyboardService, IMessenger messenger, ISimulationApiService apiService, IBasicDialogService dialogService)
        {
            _EditorItemCreationService = editorItemCreationService;
            _EditorWorkspaceService = editorWorkspaceService;
            _KeyboardService = keyboardService;
            _Messenger = messenger;
        }
        public Interfaces.ViewModels.IPreviewLayerViewModel CreateViewModel()
        {
            // Each call returns a new view model. The arguments follow the PreviewLayerViewModel
            // constructor order: item creation, workspace, keyboard, then messenger.
            return new PreviewLayerViewModel(_EditorItemCreationService,
                _EditorWorkspaceService, _KeyboardService, _Messenger);
        }
    }
}
