namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// Represents general notification arguments.
    /// </summary>
    public class NotificationArgs
    {
        #region Properties 

        /// <summary>
        /// Each access builds a new instance, so callers that change the returned object never
        /// alter the shared default.
        /// </summary>
        public static NotificationArgs Default => new()
        {
            ShowHeader = true
        };
        /// <summary>
        /// Gets or sets a value indicating whether the notification's header should be displayed.
        /// </summary>
        public bool ShowHeader { get; set; } = true;

        /// <summary>
        /// Also a fresh instance per access; only the header flag differs from Default.
        /// </summary>
        public static NotificationArgs Headerless => new NotificationArgs()
        {
            ShowHeader = false
        };

        #endregion
    }
}
