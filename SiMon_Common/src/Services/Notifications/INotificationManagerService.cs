/*
 * Manages the list of on-screen notifications. It receives notification messages through the
 * messenger as a recipient of six message types, and it also offers Show methods that can be
 * called directly. The progress and question methods return a controller object tied to the shown
 * notification, while the text notifications return nothing. FadeoutDuration and InsertDirection
 * control how notifications leave the Notifications collection and where new ones enter it.
 */
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;

namespace SiMon_Common.Services.Notifications;

public interface INotificationManagerService:
	IRecipient<ProgressNotificationMessage>,
	IRecipient<DeterminedProgressNotificationMessage>,
	IRecipient<IndeterminedProgressNotificationMessage>,
	IRecipient<TextNotificationMessage>,
	IRecipient<ConfirmCancelNotificationMessage>,
	IRecipient<YesNoCancelNotificationMessage>
{
	int FadeoutDuration { get; set; }
	NotificationManagerInsertDirection InsertDirection { get; set; }

	ObservableCollection<Notification> Notifications { get; }

	ProgressNotificationController ShowProgress(string header, string message, bool isIndetermined, NotificationArgs args = null);
	DeterminedProgressNotificationController ShowDeterminedProgress(string header, string message, NotificationArgs args = null);
	ProgressNotificationController ShowIndeterminedProgress(string header, string message, NotificationArgs args = null);
	QuestionNotificationController ShowConfirmCancel(string header, string message, NotificationArgs args = null);
	QuestionNotificationController ShowYesNoCancel(string header, string message, NotificationArgs args = null);
	void ShowInformation(string header, string message, TextNotificationArgs args = null);
	void ShowWarning(string header, string message, TextNotificationArgs args = null);
	void ShowError(string header, string message, TextNotificationArgs args = null);
	void ShowSuccess(string header, string message, TextNotificationArgs args = null);
}
