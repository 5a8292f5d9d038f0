/*
 * Handles the details attached to a notification, asynchronously.
 */
using System.Threading.Tasks;

namespace SiMon_Common.Services.Notifications;

public interface INotificationDetailHandler
{
	Task HandleDetailsForNotification(Notification notification, NotificationDetails details);
}
