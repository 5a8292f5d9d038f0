namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A <see cref="NotificationController"/> to manage progression notifications.
    /// </summary>
    /// <param name="notification">The notification the controller is assigned to.</param>
    public class ProgressNotificationController(ProgressNotification notification) : NotificationController(notification)
    {
        #region Properties 

        /// <summary>
        /// Gets the <see cref="ProgressNotification"/> that's assigned to this controller.
        /// </summary>
        public new ProgressNotification Notification { get; } = notification;
        #endregion

        #region Methods 

        /// <summary>
        /// Updates the notification to be a finished notification.
        /// </summary>
        /// <param name="success">A value indicating whether the represented task was successful or not.</param>
        /// <param name="finishMessage">A message to set after the task has finished.</param>
        /// <param name="header">Allows setting a new header for the notification after the task has finished. Leave this to null for general (success/failure) header.</param>
        /// <param name="updateTimestamp">A value indicating whether the timestamp should be updated when the finished status gets set.</param>
        public void SetFinished(bool success, string finishMessage, string? header = null, bool updateTimestamp = true)
        {
            // Finished and success flags are set before the type changes so the view sees a
            // consistent finished state.
            Notification.HasFinished = true;
            Notification.Success = success;
            Notification.Message = finishMessage;

            if (header != null)
            {
                Notification.Header = header;
            }
            else
            {
                // With no new header the header is hidden instead of keeping the running-task
                // header.
                SetHeaderVisibility(false);
            }

            // Success maps to the Success type and failure to the Error type.
            var newType = (success) ? NotificationType.Success : NotificationType.Error;
            UpdateNotificationType(newType, updateTimestamp);

            // Only successful notifications fade out on their own, after 5000 ms; failed ones stay
            // until hidden. The returned task is not awaited, so the method returns at once.
            if (success) StartHidingNotification(5000);
        }
        #endregion
    }

    /// <summary>
    /// A <see cref="ProgressNotificationController"/> to manage determined progression notifications.
    /// </summary>
    /// <param name="notification">The notification the controller is assigned to.</param>
    public class DeterminedProgressNotificationController(DeterminedProgressNotification notification) : ProgressNotificationController(notification)
    {
        #region Properties 

        /// <summary>
        /// Gets the <see cref="ProgressNotification"/> that's assigned to this controller.
        /// </summary>
        public new DeterminedProgressNotification Notification { get; } = notification;

        #endregion

        #region Methods 

        /// <summary>
        /// Updates the progress of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="currentStatus">The new progress value of the notification.</param>
        /// <remarks><paramref name="currentStatus"/> is clamped to [0% to 100%]</remarks>
        public void UpdateStatus(double currentStatus)
        {
            // clamp progress to 0..100 %
            if (currentStatus < 0) currentStatus = 0;
            // Example: 130 becomes 100 and -5 becomes 0.
            if (100d < currentStatus) currentStatus = 100;


            // Progress is a percentage from 0 to 100, not a 0 to 1 fraction.
            Notification.CurrentProgress = currentStatus;
        }

        /// <summary>
        /// Updates the progress of the <see cref="Notification"/>.
        /// </summary>
        /// <param name="currentItem">The index of the current item that's being processed.</param>
        /// <param name="maxItems">The total number of items to process.</param>
        public void UpdateStatus(int currentItem, int maxItems)
        {
            // Zero items or zero current item shows 0 %, which also avoids dividing by zero.
            if (currentItem == 0 || maxItems == 0)
            {
                UpdateStatus(0);
                return;
            }
            else
            {
                // calculate progress => max * 100% = currentItem * x%
                // x% = currentItem / max * 100%
                var progressInPercent = (double)currentItem / maxItems * 100.0;
                // Example: item 3 of 12 gives 3 / 12 * 100 = 25 %; values above the total are
                // clamped to 100 %.
                UpdateStatus(progressInPercent);
            }
        }
        #endregion
    }
}
