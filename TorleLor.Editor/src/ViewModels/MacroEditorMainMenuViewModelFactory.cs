/*
 * Creates main menu view models that all share the one messenger given to the factory, so each new
 * menu talks to the same recipients.
 */
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;

namespace TorleLor.Editor.ViewModels
{
    public class MacroEditorMainMenuViewModelFactory : IMacroEditorMainMenuViewModelFactory
    {
        private readonly IMessenger _Messenger;

        public MacroEditorMainMenuViewModelFactory(IMessenger messenger)
        {
            _Messenger = messenger;
        }
        public IMacroEditorMainMenuViewModel CreateViewModel()
        {
            // Each call builds a new instance, which activates itself in its own constructor.
            return new MacroEditorMainMenuViewModel(_Messenger);
        }
    }
}
