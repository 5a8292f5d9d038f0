/*
 * Declares a factory whose CreateViewModel returns an ArithmeticOperationsFlyoutViewModel.
 */
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IArithmeticOperationsFlyoutViewModelFactory
{
    ArithmeticOperationsFlyoutViewModel CreateViewModel();
}
