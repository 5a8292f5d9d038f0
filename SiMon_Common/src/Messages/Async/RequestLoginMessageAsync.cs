/*
 * Asks a receiver to prompt for a login with a title and a message. The reply holds either a
 * username and password or a cancelled marker.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestLoginMessage"/>.
/// </summary>
public class RequestLoginMessageAsync(string title, string message) : AsyncRequestMessage<RequestLoginMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
}

public class RequestLoginMessageResults
{
    /// <summary>
    /// Built through the private constructor, so Username and Password stay null and only Cancelled
    /// is true.
    /// </summary>
    public static RequestLoginMessageResults CancelledResult => new RequestLoginMessageResults{Cancelled = true};
    private RequestLoginMessageResults()
    {
    }
    /// <summary>
    /// A normal login reply: Cancelled stays false and both credentials are stored exactly as
    /// given.
    /// </summary>
    public RequestLoginMessageResults(string username, string password)
    {
        Username = username;
        Password = password;
    }

    public string Username { get; }
    public string Password { get; }
    public bool Cancelled { get; private set; }
}
