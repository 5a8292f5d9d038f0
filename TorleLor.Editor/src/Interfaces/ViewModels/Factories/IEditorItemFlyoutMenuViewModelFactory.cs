/*
 * Declares a factory whose CreateViewModel returns an IEditorItemFlyoutMenuViewModel.
 */
using TorleLor.Editor.Interfaces.ViewModels;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IEditorItemFlyoutMenuViewModelFactory
{
    IEditorItemFlyoutMenuViewModel CreateViewModel(); 
}
