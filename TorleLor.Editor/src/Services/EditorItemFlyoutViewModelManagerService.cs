/*
 * Holds the fixed set of item flyout view models passed to the constructor and maps a flyout menu
 * type to one of them. Each view model is stored once, and every lookup returns that same
 * instance, so callers share its state. GetAll and GetFlyoutByType are the two ways to reach them.
 * The empty view model is reachable only as the fallback of the lookup.
 */
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Services;

public class EditorItemFlyoutViewModelManagerService : IEditorItemFlyoutViewModelManagerService
{
    public EditorItemFlyoutViewModelManagerService(PagesFlyoutViewModel pagesFlyoutViewModel, VariablesFlyoutViewModel variablesFlyoutViewModel, SimulationModelsFlyoutViewModel simulationModelsFlyoutViewModel, AnnotationsFlyoutViewModel annotationsFlyoutViewModel, ActivityInformationFlyoutViewModel activityInformationFlyoutViewModel, EmptyFlyoutViewModel emptyFlyoutViewModel)
    {
        PagesViewModel = pagesFlyoutViewModel;
        VariablesViewModel = variablesFlyoutViewModel;
        SimulationModelsViewModel = simulationModelsFlyoutViewModel;
        AnnotationsViewModel = annotationsFlyoutViewModel;
        ActivityInformationViewModel = activityInformationFlyoutViewModel;
        EmptyViewModel = emptyFlyoutViewModel;
    }

    public IFlyoutViewModel PagesViewModel { get; }

    public IFlyoutViewModel VariablesViewModel { get; }

    public IFlyoutViewModel SimulationModelsViewModel { get; }

    public IFlyoutViewModel AnnotationsViewModel { get; }

    public IFlyoutViewModel ActivityInformationViewModel { get; }

    public IFlyoutViewModel EmptyViewModel { get; }

    /// <summary>
    /// Yields the five real flyouts in a fixed order. EmptyViewModel is left out, so callers that
    /// iterate over all flyouts never see the placeholder.
    /// </summary>
    public IEnumerable<IFlyoutViewModel> GetAll()
    {
        yield return PagesViewModel;
        yield return VariablesViewModel;
        yield return SimulationModelsViewModel;
        yield return AnnotationsViewModel;
        yield return ActivityInformationViewModel;
    }

    public IFlyoutViewModel GetFlyoutByType(EditorItemFlyoutMenuType flyoutMenuType)
    {
        // Any menu type without its own arm, including a value cast from an integer outside the
        // enum, gets EmptyViewModel rather than null or an exception.
        return flyoutMenuType switch
        {
            EditorItemFlyoutMenuType.Pages => PagesViewModel,
            EditorItemFlyoutMenuType.Variables => VariablesViewModel,
            EditorItemFlyoutMenuType.SimulationModels => SimulationModelsViewModel,
            EditorItemFlyoutMenuType.Annotations => AnnotationsViewModel,
            EditorItemFlyoutMenuType.ActivityInformation => ActivityInformationViewModel,
            _ => EmptyViewModel
        };
    }
}
