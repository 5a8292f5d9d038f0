/*
 * Bundles dialogs, notifications, the activity log and the messenger so a consumer reaches all of
 * them through one dependency.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Services.Notifications;

namespace SiMon_Common.Interfaces.Services;

public interface ICommunicationService
{
	IBasicDialogService Dialogs { get; }
	INotificationManagerService Notifications { get; }
	IActivityLogService ActivityLog { get; }
	IMessenger Messenger { get; }
}
