/*
 * Flyout view model that only reports ActivityInformation as its menu type.
 */
using TorleLor.Editor.Enums.Flyout;

namespace TorleLor.Editor.ViewModels.Flyouts;

public class ActivityInformationFlyoutViewModel : ItemMenuFlyoutViewModel
{
    public override EditorItemFlyoutMenuType FlyoutMenuType => EditorItemFlyoutMenuType.ActivityInformation;
}
