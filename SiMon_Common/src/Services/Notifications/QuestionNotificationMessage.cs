/*
 * Messages that ask a recipient to create a question notification and reply with a
 * QuestionNotificationController, through which the sender can wait for the answer. The two
 * subclasses add no members; only their type tells a recipient whether a yes/no/cancel or a
 * confirm/cancel question is wanted.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SiMon_Common.Services.Notifications;

public class QuestionNotificationMessage : RequestMessage<QuestionNotificationController>
{
    public string Header { get; }
    public string Message { get; }
    public NotificationArgs Arguments { get; }

    public QuestionNotificationMessage(string header, string message) : base()
    {
        Header = header;
        Message = message;
        // Without explicit arguments, the shared NotificationArgs.Default value is used.
        Arguments = NotificationArgs.Default;
    }

    public QuestionNotificationMessage(string header, string message, NotificationArgs args) : base()
    {
        Header = header;
        Message = message;
        Arguments = args;
    }
}

public class YesNoCancelNotificationMessage : QuestionNotificationMessage
{
    public YesNoCancelNotificationMessage(string header, string message) : base(header, message)
    {

    }

    public YesNoCancelNotificationMessage(string header, string message, NotificationArgs args) : base(header, message, args)
    {

    }
}

public class ConfirmCancelNotificationMessage : QuestionNotificationMessage
{
    public ConfirmCancelNotificationMessage(string header, string message) : base(header, message)
    {

    }
    public ConfirmCancelNotificationMessage(string header, string message, NotificationArgs args) : base(header, message, args)
    {

    }
}
