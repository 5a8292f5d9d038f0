namespace SiMon_Common.Services.Notifications
{
    /// <summary>
    /// A notification representing progression without showing a determined status.
    /// </summary>
    public class IndeterminedProgressNotification : ProgressNotification
    {

    }
}
