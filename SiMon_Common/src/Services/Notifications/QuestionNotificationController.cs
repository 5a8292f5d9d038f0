using System.Threading;

namespace SiMon_Common.Services.Notifications;

/// <summary>
/// Lets a caller block until the user picks an option on the wrapped question, then hides it.
/// </summary>
public class QuestionNotificationController : NotificationController
{
    public QuestionNotification Notification { get; }
    private readonly ManualResetEventSlim _ManualResetEvent = new ManualResetEventSlim();

    public QuestionNotificationController(QuestionNotification notification) : base(notification)
    {
        Notification = notification;
        notification.ResultSelected += Notification_ResultSelected;
    }

    private void Notification_ResultSelected(object? sender, QuestionNotificationResult e)
    {
        // Unsubscribes on the first result so later selections neither signal again nor keep this
        // controller referenced.
        Notification.ResultSelected -= Notification_ResultSelected;
        _ManualResetEvent.Set();
    }

    /// <summary>
    /// This method stops the current thread and waits until a selection has been made.<br />
    /// The thread will resume once a selection has been made.
    /// </summary>
    /// <returns></returns>
    public QuestionNotificationResult WaitForSelection()
    {
        // Blocks the calling thread with no timeout; calling this on the thread that must handle
        // the selection never returns.
        _ManualResetEvent.Wait();
        StartHidingNotification();
        return Notification.Result;
    }
}
