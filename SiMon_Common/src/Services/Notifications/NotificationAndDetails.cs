#nullable enable
namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// Represents the combination of a notification and its additional details.
    /// </summary>
    /// <param name="Notification">The notification instance.</param>
    /// <param name="Details">The details of the notification if any.</param>
    public record NotificationAndDetails(Notification Notification, NotificationDetails? Details);
    
}
