using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Messages.Async;
using SiMon_Common.ViewModels;

namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// Service that manages behavior related to be executed on notification details clicked
    /// </summary>
    public class NotificationDetailHandler(IMessenger messenger) : INotificationDetailHandler
    {
        protected readonly IMessenger _Messenger = messenger;

        /// <inheritdoc />
        public async Task HandleDetailsForNotification(Notification notification, NotificationDetails details)
        {
            // Custom actions run their task in place; every other kind of details opens the detail
            // view.
            if (details is CustomActionNotificationDetails customAction)
            {
                await HandleCustomAction(customAction);
            }
            else
            {
                var notificationAndDetails = new NotificationAndDetails(notification, details);

                // The detail view model is resolved by the registered
                // BaseNotificationDetailViewModel type, which maps to the concrete view model.
                _Messenger.SendSwitchContentAsyncMessage(typeof(BaseNotificationDetailViewModel), notificationAndDetails, true);
            }
        }

        public static async Task HandleCustomAction(CustomActionNotificationDetails actionDetails)
        {
            // The task is started only if it has not been started yet; a task that is already
            // running or finished is awaited as it is.
            var task = actionDetails.ActionTask;
            if (task.Status == TaskStatus.Created)
            {
                task.Start();
            }

            // Awaiting lets exceptions from the action reach the caller.
            await task;
        }
    }
}
