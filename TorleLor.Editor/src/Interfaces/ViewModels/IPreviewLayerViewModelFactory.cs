/*
 * Declares a factory whose CreateViewModel returns an IPreviewLayerViewModel.
 */
namespace TorleLor.Editor.Interfaces.ViewModels;
public interface IPreviewLayerViewModelFactory
{
    IPreviewLayerViewModel CreateViewModel();
}
