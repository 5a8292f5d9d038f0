/*
 * Asks a receiver to show a notification with a title and a message, and to reply asynchronously
 * with a bool.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="NotificationMessage"/>.
/// </summary>
public class NotificationMessageAsync(string title, string message) : AsyncRequestMessage<bool>, IMessage
{
    public string Message { get; } = message;

    public string Title { get; } = title;
}
