namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A controller for managing notifications.
    /// </summary>
    /// <param name="notification">The notification the controller is assigned to.</param>
    public class NotificationController(Notification notification)
    {
        #region Properties 

        /// <summary>
        /// Gets the <see cref="Notification"/> that's assigned to this controller.
        /// </summary>
        public Notification Notification { get; } = notification;
        #endregion

        #region Methods 
        /// <summary>
        /// Prompts the <see cref="Notification"/> to hide itself.
        /// </summary>
        public void HideNotification() => Notification.HideNotification();

        /// <summary>
        /// Starts hiding the <see cref="Notification"/>.
        /// </summary>
        public void StartHidingNotification() => Notification.StartHidingNotification();

        /// <summary>
        /// Starts hiding the <see cref="Notification"/> after a specified number of milliseconds.
        /// </summary>
        /// <param name="delay">The delay to wait (in milliseconds) before hiding the notification.</param>
        public async Task StartHidingNotification(int delay)
        {
            // The delay runs on the thread pool, so the hide request is raised from a pool thread,
            // not the caller's thread.
            await Task.Run(async () =>
            {
                // A negative delay other than -1 makes Task.Delay throw, and -1 waits forever, so
                // the notification is never hidden.
                await Task.Delay(delay);
                StartHidingNotification();
            });
        }

        /// <summary>
        /// Updates the notification type of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="notificationType">The notification type to set.</param>
        /// <param name="updateTimestamp">A value indicating whether the current timestamp should be updated.</param>
        public void UpdateNotificationType(NotificationType notificationType, bool updateTimestamp = true)
        {
            // The type is set before the timestamp so both changes belong to the same update.
            Notification.SetNotificationType(notificationType);

            if (updateTimestamp) UpdateTimeStamp();
        }

        /// <summary>
        /// Updates the notification message of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="message">The message to set.</param>
        /// <param name="updateTimestamp">A value indicating whether the current timestamp should be updated.</param>
        public void UpdateNotificationMessage(string message, bool updateTimestamp = true)
        {
            // Setting the message does not touch the type or details; only the timestamp may
            // follow.
            Notification.Message = message;

            if (updateTimestamp) UpdateTimeStamp();
        }

        /// <summary>
        /// Sets the details of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="details">The <see cref="NotificationDetails"/> to set.</param>
        /// <param name="detailDescription">The description to set for the <paramref name="details"/>.</param>
        public void SetNotificationDetails(NotificationDetails details, string detailDescription = "Details")
        {
            // The description defaults to "Details" when the caller gives none.
            Notification.SetDetails(details, detailDescription);
        }

        /// <summary>
        /// Updates the timestamp of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="timestamp">The <see cref="DateTime"/> to set as timestamp. If none is provided, <see cref="DateTime.Now"/> is used.</param>
        public void UpdateTimeStamp(DateTime? timestamp = null)
        {
            // Using local time here, so a timestamp passed in by the caller is kept as given,
            // without conversion.
            timestamp ??= DateTime.Now;
            Notification.Timestamp = timestamp.Value;
        }

        /// <summary>
        /// Sets whether the header of the <see cref="Notification"/> should be visible or not.
        /// </summary>
        /// <param name="isVisible">A value indicating whether the header should be visible.</param>
        public void SetHeaderVisibility(bool isVisible) => Notification.HasHeader = isVisible;


        #endregion
    }
}
