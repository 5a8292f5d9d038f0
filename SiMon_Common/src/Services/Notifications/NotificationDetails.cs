namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// Class representing details of a <see cref="Notification"/>.
    /// </summary>
    /// <param name="detailMessage">A message further describing the details of the notification.</param>
    public abstract class NotificationDetails
    {
        /// <summary>
        /// True only when a detail message was given, so views can tell an empty message from none.
        /// </summary>
        public bool HasMessage { get; }

        public string DetailMessage { get; }

        protected NotificationDetails(string detailMessage)
        {
            DetailMessage = detailMessage;
            HasMessage = true;
        }
        /// <summary>
        /// Details without a message keep an empty string rather than null, so DetailMessage is
        /// never null.
        /// </summary>
        protected NotificationDetails()
        {
            DetailMessage = string.Empty;
            HasMessage = false;
        }
    }

    /// <summary>
    /// <see cref="NotificationDetails"/> containing pure text.
    /// </summary>
    public class TextNotificationDetails(string detailMessage) : NotificationDetails(detailMessage)
    {

    }


    /// <summary>
    /// <see cref="NotificationDetails"/> containing an exception.
    /// </summary>
    /// <param name="message">A message further describing the details of the notification.</param>
    /// <param name="exception">The exception the notification is concerned with.</param>
    public class ExceptionNotificationDetails : NotificationDetails
    {
        public Exception Exception { get; }

        public ExceptionNotificationDetails(string message, Exception exception) : base(message)
        {
            Exception = exception;
        }
        /// <summary>
        /// Without a message the exception alone carries the details and HasMessage stays false.
        /// </summary>
        public ExceptionNotificationDetails(Exception exception) : base()
        {
            Exception = exception;
        }
    }

    /// <summary>
    /// <see cref="NotificationDetails"/> containing a custom task.
    /// </summary>
    public class CustomActionNotificationDetails : NotificationDetails
    {
        /// <summary>
        /// The task is stored unstarted; the detail handler starts it when details are requested.
        /// </summary>
        public CustomActionNotificationDetails(Task actionTask) : base() => ActionTask = actionTask;
        public Task ActionTask { get; }
    }
}
