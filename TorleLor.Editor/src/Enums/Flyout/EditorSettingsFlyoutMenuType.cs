/*
 * Which settings flyout menu is shown; Empty is the default zero value.
 */
namespace TorleLor.Editor.Enums.Flyout;

public enum EditorSettingsFlyoutMenuType
{
    Empty, PageProperties, ExecutionOrder, ActionHistory, ItemLimits
}
