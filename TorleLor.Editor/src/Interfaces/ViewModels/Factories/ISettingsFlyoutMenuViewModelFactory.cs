/*
 * Declares a factory whose CreateViewModel returns an ISettingsFlyoutMenuViewModel.
 */
using TorleLor.Editor.Interfaces.ViewModels;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface ISettingsFlyoutMenuViewModelFactory
{
    ISettingsFlyoutMenuViewModel CreateViewModel();
}
