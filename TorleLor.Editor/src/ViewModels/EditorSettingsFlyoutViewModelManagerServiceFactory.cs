/*
 * Builds editor settings flyout manager services from five flyout view models that the constructor
 * receives once and keeps. GetService hands those stored instances, in a fixed order, to a new
 * EditorSettingsFlyoutViewModelManagerService on each call.
 */
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.Services;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.ViewModels
{
    /// <summary>
    /// Every service this factory returns shares the same five flyout view model instances it was
    /// given, so flyout state carries over from one service to the next.
    /// </summary>
    public class EditorSettingsFlyoutViewModelManagerServiceFactory : IEditorSettingsFlyoutViewModelManagerServiceFactory
    {
        private readonly PagePropertiesFlyoutViewModel _PagePropertiesFlyoutViewModel;
        private readonly ExecutionOrderFlyoutViewModel _ExecutionOrderFlyoutViewModel;
        private readonly ActionHistoryViewModel _ActionHistoryViewModel;
        private readonly EmptyFlyoutViewModel _EmptyFlyoutViewModel;
        private readonly ItemLimitFlyoutViewModel _ItemLimitFlyoutViewModel;

        /// <summary>
        /// No argument is checked for null, so a null given here is stored and passed on to every
        /// service built later.
        /// </summary>
        public EditorSettingsFlyoutViewModelManagerServiceFactory(PagePropertiesFlyoutViewModel pagePropertiesFlyoutViewModel, ExecutionOrderFlyoutViewModel executionOrderFlyoutViewModel, ActionHistoryViewModel actionHistoryViewModel, EmptyFlyoutViewModel emptyFlyoutViewModel, ItemLimitFlyoutViewModel itemLimitFlyoutViewModel)
        {
            _PagePropertiesFlyoutViewModel = pagePropertiesFlyoutViewModel;
            _ExecutionOrderFlyoutViewModel = executionOrderFlyoutViewModel;
            _ActionHistoryViewModel = actionHistoryViewModel;
            _EmptyFlyoutViewModel = emptyFlyoutViewModel;
            _ItemLimitFlyoutViewModel = itemLimitFlyoutViewModel;
        }
        /// <summary>
        /// No service is cached, so each call returns a separate service object.
        /// </summary>
        public IEditorSettingsFlyoutViewModelManagerService GetService()
        {
            // The argument order must match the service constructor: page properties, execution
            // order, action history, empty, then item limit.
            return new EditorSettingsFlyoutViewModelManagerService(_PagePropertiesFlyoutViewModel,_ExecutionOrderFlyoutViewModel,
                _ActionHistoryViewModel, _EmptyFlyoutViewModel, _ItemLimitFlyoutViewModel);
        }
    }
}
