/*
 * Declares a factory whose CreateViewModel returns a PagesFlyoutViewModel.
 */
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.ViewModels.Factories;
public interface IPagesFlyoutViewModelFactory
{
    PagesFlyoutViewModel CreateViewModel();
}
