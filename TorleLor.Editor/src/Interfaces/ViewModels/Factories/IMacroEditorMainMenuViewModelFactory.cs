/*
 * Declares a factory whose CreateViewModel returns an IMacroEditorMainMenuViewModel.
 */
namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IMacroEditorMainMenuViewModelFactory
{
    IMacroEditorMainMenuViewModel CreateViewModel();
}
