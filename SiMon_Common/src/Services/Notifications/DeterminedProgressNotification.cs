using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A notification representing progression showing a determined status.
    /// </summary>
    public partial class DeterminedProgressNotification : ProgressNotification
    {
        /// <summary>
        /// Kept within 0 to 100 by the controller's UpdateStatus methods.
        /// </summary>
        [ObservableProperty]
        private double _CurrentProgress;
    }
}
