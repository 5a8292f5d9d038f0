/*
 * Carries a text notification's header, message, type and display options to whoever shows it;
 * unlike the question messages, it expects no reply.
 */
namespace SiMon_Common.Services.Notifications;

public class TextNotificationMessage
{
    public string Header { get; }
    public string Message { get; }
    public NotificationType NotificationType { get; }
    public TextNotificationArgs Arguments { get; }

    public TextNotificationMessage(string header, string message, NotificationType type)
    {
        Header = header;
        Message = message;
        this.NotificationType = type;
        // Without explicit arguments, TextNotificationArgs.Default supplies the display options.
        Arguments = TextNotificationArgs.Default;
    }

    public TextNotificationMessage(string header, string message, NotificationType type, TextNotificationArgs args)
    {
        Header = header;
        Message = message;
        this.NotificationType = type;
        Arguments = args;
    }

    public TextNotificationMessage(string header, string message, NotificationType type, bool showIcon, bool showHeader, bool hideAutomatically, int hideAfterMilliseconds)
    {
        Header = header;
        Message = message;
        this.NotificationType = type;
        // Builds fresh arguments from the separate flags; hideAfterMilliseconds is stored as
        // given, unchecked, whether or not hideAutomatically is set.
        Arguments = new TextNotificationArgs()
        {
            ShowHeader = showHeader,
            ShowIcon = showIcon,
            HideAfterMilliseconds = hideAfterMilliseconds,
            HideAutomatically = hideAutomatically
        };
    }
}
