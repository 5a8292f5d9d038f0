/*
 * Declares a factory whose CreateViewModel returns a LogicalOperationsFlyoutViewModel.
 */
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface ILogicalOperationsFlyoutViewModelFactory
{
    LogicalOperationsFlyoutViewModel CreateViewModel();
}
