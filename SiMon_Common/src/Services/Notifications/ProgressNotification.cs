/*
 * Adds observable progress state to a notification: finished, succeeded, and indeterminate. The
 * generated properties raise change notifications for bound views.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Services.Notifications
{
    public partial class ProgressNotification : Notification
    {
        #region Fields //----------------------------------------------------------------------------------------------------

        [ObservableProperty]
        private bool _HasFinished;

        [ObservableProperty]
        private bool _Success;

        /// <summary>
        /// Set by the service in ShowProgress to match the chosen notification type.
        /// </summary>
        [ObservableProperty]
        private bool _IsIndetermined;
        #endregion
    }
}
