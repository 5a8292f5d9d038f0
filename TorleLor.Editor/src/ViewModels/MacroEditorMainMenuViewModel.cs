/*
 * Main menu view model that passes navigation flyout requests on to a workspace manager registered
 * after construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.ViewModels;

namespace TorleLor.Editor.ViewModels
{
    public partial class MacroEditorMainMenuViewModel : ObservableRecipient, IMacroEditorMainMenuViewModel
    {
        private IEditorWorkspaceManager? _Manager;

        public MacroEditorMainMenuViewModel(IMessenger messenger) : base(messenger)
        {
            // Turning IsActive on right away makes this recipient active on the messenger from the
            // moment it is created.
            IsActive = true;
        }
        [ObservableProperty]
        private bool _IsSideMenuOpen;
        [ObservableProperty]
        private bool _HasFullAccess = true;

        public void RegisterWorkspaceManager(IEditorWorkspaceManager manager)
        {
            _Manager = manager;
        }
        [RelayCommand]
        private void OpenNavigationFlyout(EditorItemFlyoutMenuType choice)
        {
            // Until RegisterWorkspaceManager has been called, _Manager is null and the command
            // does nothing.
            _Manager?.OpenItemSelectionFlyout(choice);
        }
    }
}
