/*
 * Builds flyout manager services. Each service gets a newly created pages flyout view model. The
 * variables, simulation models, annotations, activity information and empty flyouts are single
 * instances, injected once into this factory. Because of that, every service it returns shares
 * them, and state held in them shows up across all menus.
 */
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.Services;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels
{
    public class EditorItemFlyoutViewModelManagerServiceFactory : IEditorItemFlyoutViewModelManagerServiceFactory
    {
        /// <summary>
        /// This field holds a factory rather than a view model, so the pages flyout is the only
        /// flyout that is created per service.
        /// </summary>
        private readonly IPagesFlyoutViewModelFactory _PagesFlyoutViewModelFactory;
        private readonly VariablesFlyoutViewModel _VariablesFlyoutViewModel;
        private readonly SimulationModelsFlyoutViewModel _SimulationModelsFlyoutViewModel;
        private readonly AnnotationsFlyoutViewModel _AnnotationsFlyoutViewModel;
        private readonly ActivityInformationFlyoutViewModel _ActivityInformationFlyoutViewModel;
        private readonly EmptyFlyoutViewModel _EmptyFlyoutViewModel;

        public EditorItemFlyoutViewModelManagerServiceFactory(
            IPagesFlyoutViewModelFactory pagesFlyoutViewModelFactory,
            VariablesFlyoutViewModel variablesFlyoutViewModel,
            SimulationModelsFlyoutViewModel simulationModelsFlyoutViewModel,
            AnnotationsFlyoutViewModel annotationsFlyoutViewModel,
            ActivityInformationFlyoutViewModel activityInformationFlyoutViewModel,
            EmptyFlyoutViewModel emptyFlyoutViewModel)
        {
            _PagesFlyoutViewModelFactory = pagesFlyoutViewModelFactory;
            _VariablesFlyoutViewModel = variablesFlyoutViewModel;
            _SimulationModelsFlyoutViewModel = simulationModelsFlyoutViewModel;
            _AnnotationsFlyoutViewModel = annotationsFlyoutViewModel;
            _ActivityInformationFlyoutViewModel = activityInformationFlyoutViewModel;
            _EmptyFlyoutViewModel = emptyFlyoutViewModel;
        }

        public IEditorItemFlyoutViewModelManagerService GetService()
        {
            // This runs on every GetService call, so each returned service has its own pages
            // flyout view model.
            var pagesFlyoutViewModel = _PagesFlyoutViewModelFactory.CreateViewModel();

            return new EditorItemFlyoutViewModelManagerService(
                pagesFlyoutViewModel,
                _VariablesFlyoutViewModel,
                _SimulationModelsFlyoutViewModel,
                _AnnotationsFlyoutViewModel,
                _ActivityInformationFlyoutViewModel,
                _EmptyFlyoutViewModel);
        }
    }
}
