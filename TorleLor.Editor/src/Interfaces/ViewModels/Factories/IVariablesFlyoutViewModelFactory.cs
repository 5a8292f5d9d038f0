/*
 * Declares a factory whose CreateViewModel returns a VariablesFlyoutViewModel.
 */
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IVariablesFlyoutViewModelFactory
{
    VariablesFlyoutViewModel CreateViewModel();
}
