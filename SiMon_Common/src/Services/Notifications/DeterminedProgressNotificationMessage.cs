/*
 * Carries a header, a message and display arguments for a request to show determined progress;
 * whoever handles it replies with a DeterminedProgressNotificationController.
 */
#nullable enable
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A <see cref="RequestMessage{T}"/> to show determined progress.
    /// </summary>
    public class DeterminedProgressNotificationMessage : RequestMessage<DeterminedProgressNotificationController>
    {
        public string Header { get; }
        public string Message { get; }
        public NotificationArgs Arguments { get; }

        /// <summary>
        /// Without explicit arguments, NotificationArgs.Default is used, so the header is shown.
        /// </summary>
        public DeterminedProgressNotificationMessage(string header, string message)
        {
            Header = header;
            Message = message;
            Arguments = NotificationArgs.Default;
        }

        public DeterminedProgressNotificationMessage(string header, string message, NotificationArgs args)
        {
            Header = header;
            Message = message;
            Arguments = args;
        }
    }
}
