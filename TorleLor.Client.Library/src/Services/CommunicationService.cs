/*
 * Bundles the dialog, localised dialog, notification, activity log and messenger services behind
 * one object, giving consumers a single dependency in place of five. Each service is supplied
 * through the constructor and exposed as a read-only property with no logic of its own.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;

namespace TorleLor.Client.Library.Services
{
    public class CommunicationService : IClientCommunicationService
    {
        public IBasicDialogService Dialogs { get; }
        public ILocalisedDialogService LocalisedDialogs { get; }
        public INotificationManagerService Notifications { get; }
        public IActivityLogService ActivityLog { get; }
        public IMessenger Messenger { get; }

        /// <summary>
        /// The arguments are not checked, so a null service surfaces only when its property is
        /// used.
        /// </summary>
        public CommunicationService(IBasicDialogService basicDialogService, ILocalisedDialogService localisedDialogs, INotificationManagerService notificationManagerService, IActivityLogService activityLogService, IMessenger messenger)
        {
            Dialogs = basicDialogService;
            LocalisedDialogs = localisedDialogs;
            Notifications = notificationManagerService;
            ActivityLog = activityLogService;
            Messenger = messenger;
        }
    }
}
