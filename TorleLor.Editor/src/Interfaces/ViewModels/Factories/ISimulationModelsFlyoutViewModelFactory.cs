/*
 * Declares a factory whose CreateViewModel returns a SimulationModelsFlyoutViewModel.
 */
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface ISimulationModelsFlyoutViewModelFactory
{
    SimulationModelsFlyoutViewModel CreateViewModel();
}
