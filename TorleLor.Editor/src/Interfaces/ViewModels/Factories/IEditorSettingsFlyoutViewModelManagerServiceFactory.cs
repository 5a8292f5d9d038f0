/*
 * Declares a factory whose GetService returns an IEditorSettingsFlyoutViewModelManagerService.
 */
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IEditorSettingsFlyoutViewModelManagerServiceFactory
{
    IEditorSettingsFlyoutViewModelManagerService GetService();
}
