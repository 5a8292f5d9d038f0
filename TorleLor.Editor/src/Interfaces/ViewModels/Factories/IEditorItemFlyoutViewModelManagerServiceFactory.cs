/*
 * Declares a factory whose GetService returns an IEditorItemFlyoutViewModelManagerService.
 */
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IEditorItemFlyoutViewModelManagerServiceFactory
{
    IEditorItemFlyoutViewModelManagerService GetService();
}
