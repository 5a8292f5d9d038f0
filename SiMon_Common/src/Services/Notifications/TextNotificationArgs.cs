namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// Arguments for text notifications (information, success, warning, error).
    /// </summary>
    public class TextNotificationArgs : NotificationArgs
    {
        #region Properties

        /// <summary>
        /// Each access builds a new instance, so callers that change the returned object never
        /// alter the shared default.
        /// </summary>
        public static new TextNotificationArgs Default => new()
        {
            ShowHeader = true
        };

        /// <summary>
        /// Also a fresh instance per access; only the header flag differs from Default.
        /// </summary>
        public static new TextNotificationArgs Headerless => new()
        {
            ShowHeader = false
        };

        /// <summary>
        /// Gets or sets a value indicating whether the icon of the notification type is shown.
        /// </summary>
        public bool ShowIcon { get; set; } = true;

        /// <summary>
        /// When true the notification hides itself after <see cref="HideAfterMilliseconds"/>.
        /// </summary>
        public bool HideAutomatically { get; set; } = true;

        /// <summary>
        /// Zero or a negative value keeps the notification until the user hides it.
        /// </summary>
        public int HideAfterMilliseconds { get; set; } = 5000;

        /// <summary>
        /// Optional details the user can open from the notification.
        /// </summary>
        public NotificationDetails? Details { get; set; }

        /// <summary>
        /// Text of the link that opens the details.
        /// </summary>
        public string DetailsDescription { get; set; } = "Details";

        #endregion
    }
}
