/*
 * Defines the open and close messages for the settings flyout, along with IMessenger extension
 * methods that each build one of these messages and send it. The extension methods set which
 * payload goes with each menu type: an EditorPage for page properties and execution order, an
 * IEditorWorkspace for action history, and MacroLimitData for item limits.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages
{

	/// <summary>
	/// Payload is typed object and defaults to null, so the record itself does not link a payload
	/// type to MenuType.
	/// </summary>
	public record OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType MenuType, object? Payload = null);

	public record CloseEditorSettingsFlyoutMessage(bool CloseWithoutAnyChecks = false);

	public static class MessengerExtensions
	{

		public static void OpenPagePropertiesFlyout(this IMessenger messenger, EditorPage page)
		{
			messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.PageProperties, page));
		}

		public static void OpenExecutionOrderFlyout(this IMessenger messenger, EditorPage page)
		{
			messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.ExecutionOrder, page));
		}

		public static void OpenActionHistoryFlyout(this IMessenger messenger, IEditorWorkspace workspace)
		{
			messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.ActionHistory, workspace));
		}

		public static void OpenItemLimitFlyout(this IMessenger messenger, MacroLimitData data)
		{
			messenger.Send(new OpenEditorSettingsFlyoutMessage(EditorSettingsFlyoutMenuType.ItemLimits, data));
		}

		/// <summary>
		/// The flag goes straight into the close message and defaults to false, the same as the
		/// record's default.
		/// </summary>
		public static void CloseSettingsFlyout(this IMessenger messenger, bool closeWithoutAnyChecks = false)
		{
			messenger.Send(new CloseEditorSettingsFlyoutMessage(closeWithoutAnyChecks));
		}

	}

}
