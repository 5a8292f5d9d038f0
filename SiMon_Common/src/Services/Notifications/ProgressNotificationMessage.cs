/*
 * A request message for showing progress that carries a header, a message, a determined or
 * indeterminate flag and display arguments. The handling service replies with the controller for
 * the notification it created.
 */
#nullable enable
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A <see cref="RequestMessage{T}"/> to show progress.
    /// </summary>
    public class ProgressNotificationMessage : RequestMessage<ProgressNotificationController>
    {
        public string Header { get; }
        public string Message { get; }
        /// <summary>
        /// When true, the service creates an IndeterminedProgressNotification; when false, it
        /// creates a DeterminedProgressNotification.
        /// </summary>
        public bool IsIndetermined { get; }
        public NotificationArgs Arguments { get; }

        /// <summary>
        /// Uses NotificationArgs.Default, so the header is shown.
        /// </summary>
        public ProgressNotificationMessage(string header, string message, bool isIndetermined)
        {
            Header = header;
            Message = message;
            IsIndetermined = isIndetermined;
            Arguments = NotificationArgs.Default;
        }

        public ProgressNotificationMessage(string header, string message, bool isIndetermined, NotificationArgs args)
        {
            Header = header;
            Message = message;
            IsIndetermined = isIndetermined;
            Arguments = args;
        }
    }
}
