/*
 * Supplies the settings flyout view models for page properties, execution order or an empty one,
 * and picks one by settings menu type.
 */
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorSettingsFlyoutViewModelManagerService
{
    IFlyoutViewModel PagePropertiesViewModel { get; }
    IFlyoutViewModel ExecutionOrderViewModel { get; }
    IFlyoutViewModel EmptyViewModel { get; }
    
    IFlyoutViewModel GetFlyoutByType(EditorSettingsFlyoutMenuType flyoutMenuType);
}
