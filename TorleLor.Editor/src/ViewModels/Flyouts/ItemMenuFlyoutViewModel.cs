using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Enums;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Utility;

namespace TorleLor.Editor.ViewModels.Flyouts;

/// <summary>
/// Base of the flyout pages of the item menu; header and icon are the menu entry's text and icon
/// of <see cref="FlyoutMenuType"/>.
/// </summary>
public abstract class ItemMenuFlyoutViewModel : MenuFlyoutViewModel
{
    protected ItemMenuFlyoutViewModel()
    {
    }

    protected ItemMenuFlyoutViewModel(IMessenger messenger) : base(messenger)
    {
    }

    public abstract EditorItemFlyoutMenuType FlyoutMenuType { get; }

    public override string FlyoutHeader => FlyoutMenuItems.GetMenuText(FlyoutMenuType);

    public override DialogIconKind FlyoutHeaderIcon => FlyoutMenuItems.GetMenuIcon(FlyoutMenuType);
}
