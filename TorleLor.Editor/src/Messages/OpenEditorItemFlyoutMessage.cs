/*
 * Defines two message records: one asks for an item flyout menu to open, and the other asks for it
 * to close.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Enums.Flyout;

namespace TorleLor.Editor.Messages
{

	public record OpenEditorItemFlyoutMessage(EditorItemFlyoutMenuType MenuType, bool OpenIfClosed = true);

	public record CloseEditorItemFlyoutMessage(bool CloseWithoutAnyChecks = false);

}
