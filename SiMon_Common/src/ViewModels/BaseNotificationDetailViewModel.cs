/*
 * Shows one notification and its details after navigation. The payload is split into the
 * notification and its details, and both are stored as observable properties. A subclass hook may
 * then take over the display. If the hook declines, the detail message is shown, and for exception
 * details the exception text is exposed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;


namespace SiMon_Common.ViewModels
{
    public abstract partial class BaseNotificationDetailViewModel : BaseCommunicationViewModel
    {
        [ObservableProperty]
        private Notification _Notification;

        [ObservableProperty]
        private NotificationDetails _NotificationDetails;

        [ObservableProperty]
        private string _NotificationDetailMessage = string.Empty;


        [ObservableProperty]
        private bool _HasExceptionDetails;

        [ObservableProperty]
        private string _ExceptionDetails = string.Empty;


        protected BaseNotificationDetailViewModel(ICommunicationService communicationService) : base(communicationService)
        {
        }


        public override string ViewModelTitle
        {
            get { return "Notification details"; }
        }

        public override async void OnNavigation(object payload)
        {
            // Any other payload type, including null, leaves the current properties unchanged.
            if (payload is not NotificationAndDetails notificationAndDetails) { return; } 

            var (notification, details) = notificationAndDetails;
            Notification = notification;
            NotificationDetails = details;

            await SetPropertiesAfterNavigation(notification, details);
        }

        private async Task SetPropertiesAfterNavigation(Notification notification, NotificationDetails details)
        {
            // A subclass returning true owns the display, so the default message and exception
            // fields below are not set.
            bool handled = await HandleNotificationType(notification, details);
            if (handled) { return; }


            NotificationDetailMessage = details.DetailMessage;

            if (details is ExceptionNotificationDetails exceptionNotificationDetails)
            {
                HasExceptionDetails = true;
                ExceptionDetails = exceptionNotificationDetails.Exception.ToString();
            }

        }

        /// <summary>
        /// The default implementation declines every notification, so the base fields are filled
        /// unless a subclass overrides this.
        /// </summary>
        protected virtual async Task<bool> HandleNotificationType(Notification notification, NotificationDetails details)
        {
            await Task.CompletedTask;
            return false;
        }

    }
}
