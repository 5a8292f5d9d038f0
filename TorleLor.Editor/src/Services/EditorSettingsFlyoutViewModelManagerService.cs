/*
 * Counterpart for the settings flyouts: it keeps five view models from the constructor and returns
 * one per settings menu type, with the empty view model as the fallback. Unlike the item manager,
 * it has no method that enumerates them.
 */
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Services;

public class EditorSettingsFlyoutViewModelManagerService : IEditorSettingsFlyoutViewModelManagerService
{
    public EditorSettingsFlyoutViewModelManagerService(PagePropertiesFlyoutViewModel pagePropertiesViewModel,
        ExecutionOrderFlyoutViewModel executionOrderViewModel,
        ActionHistoryViewModel actionHistoryViewModel,
        EmptyFlyoutViewModel emptyFlyoutViewModel,
        ItemLimitFlyoutViewModel itemLimitViewModel)
    {
        PagePropertiesViewModel = pagePropertiesViewModel;
        ExecutionOrderViewModel = executionOrderViewModel;
        ActionHistoryViewModel = actionHistoryViewModel;
        EmptyViewModel = emptyFlyoutViewModel;
        ItemLimitViewModel = itemLimitViewModel;
    }

    public IFlyoutViewModel PagePropertiesViewModel { get; }

    public IFlyoutViewModel ExecutionOrderViewModel { get; }

    public IFlyoutViewModel ActionHistoryViewModel { get; }

    public IFlyoutViewModel EmptyViewModel { get; }

    public IFlyoutViewModel ItemLimitViewModel { get; }

    public IFlyoutViewModel GetFlyoutByType(EditorSettingsFlyoutMenuType flyoutMenuType)
    {
        // ItemLimits maps to ItemLimitViewModel. Every unmatched value, including an undefined
        // one, resolves to EmptyViewModel, so the result is not null as long as the constructor
        // received non-null arguments.
        return flyoutMenuType switch
        {
            EditorSettingsFlyoutMenuType.PageProperties => PagePropertiesViewModel,
            EditorSettingsFlyoutMenuType.ExecutionOrder => ExecutionOrderViewModel,
            EditorSettingsFlyoutMenuType.ActionHistory => ActionHistoryViewModel,
            EditorSettingsFlyoutMenuType.ItemLimits => ItemLimitViewModel,
            _ => EmptyViewModel
        };
    }
}
