#nullable enable
namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A <see cref="RequestMessage{T}"/> to show indetermined progress.
    /// </summary>
    public class IndeterminedProgressNotificationMessage : ProgressNotificationMessage
    {
        /// <inheritdoc cref="ProgressNotificationMessage(string, string, bool)"/>
        public IndeterminedProgressNotificationMessage(string header, string message, bool isIndetermined) : base(header, message, isIndetermined)
        {
        }

        /// <inheritdoc cref="ProgressNotificationMessage(string, string, bool, NotificationArgs)"/>
        public IndeterminedProgressNotificationMessage(string header, string message, bool isIndetermined, NotificationArgs args) : base(header, message, isIndetermined, args)
        {
        }
    }
}
