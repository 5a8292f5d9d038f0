/*
 * Supplies the item flyout view models: empty, pages, variables, simulation models, annotations
 * and activity information. It returns them all at once or the one matching a menu type.
 */
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorItemFlyoutViewModelManagerService
{
    IFlyoutViewModel EmptyViewModel { get; }
    IFlyoutViewModel PagesViewModel { get; }
    IFlyoutViewModel VariablesViewModel { get; }
    IFlyoutViewModel SimulationModelsViewModel { get; }
    IFlyoutViewModel AnnotationsViewModel { get; }
    IFlyoutViewModel ActivityInformationViewModel { get; }
    
    IEnumerable<IFlyoutViewModel> GetAll();
    IFlyoutViewModel GetFlyoutByType(EditorItemFlyoutMenuType flyoutMenuType);
}
