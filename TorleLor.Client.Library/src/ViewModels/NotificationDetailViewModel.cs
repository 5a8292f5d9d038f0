/*
 * Displays one notification and its details, taken from a NotificationAndDetails payload on
 * navigation. A command copies an item's text to the clipboard and then sends a headerless
 * information toast confirming the copy.
 */
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Interfaces.Services;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class NotificationDetailViewModel : BaseNotificationDetailViewModel
    {
        private readonly IClipboardService _ClipboardService;

        [ObservableProperty]
        private Notification _Notification;
        [ObservableProperty]
        private NotificationDetails _Details;

        public NotificationDetailViewModel(
            IClipboardService clipboardService,
            IClientCommunicationService communicationService
        ) : base(communicationService)
        {
            _ClipboardService = clipboardService;
        }

        public override void OnNavigation(object? payload)
        {
            base.OnNavigation(payload);

            // Any other payload leaves the previously shown Notification and Details in place.
            if (payload is not NotificationAndDetails notificationDetails)
            {
                return;
            }

            Notification = notificationDetails.Notification;
            Details = notificationDetails.Details;
        }

        [RelayCommand]
        private void CopyToClipboard(object? item)
        {
            // The item's ToString text is copied, or null when the item is null.
            _ClipboardService.CopyToClipboard(item?.ToString());
            // The confirmation is sent unconditionally, without checking whether the clipboard
            // call succeeded.
            Messenger.Send(new TextNotificationMessage("", "Copied to clipboard", NotificationType.Information, TextNotificationArgs.Headerless));
        }
    }
}
