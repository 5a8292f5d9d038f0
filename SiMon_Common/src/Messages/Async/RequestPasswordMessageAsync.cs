/*
 * Asks a receiver to prompt for a password with a title and a message. The reply holds the
 * password and a remember flag, or a cancelled marker.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestPasswordMessage"/>.
/// </summary>
public class RequestPasswordMessageAsync(string title, string message) : AsyncRequestMessage<RequestPasswordMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
}

public class RequestPasswordMessageResults
{
    /// <summary>
    /// Built through the private constructor, so Password is null, ShouldRemember is false and
    /// Cancelled is true.
    /// </summary>
    public static RequestPasswordMessageResults CancelledResult => new RequestPasswordMessageResults{Cancelled = true};
    private RequestPasswordMessageResults()
    {
    }
    /// <summary>
    /// The only public way to build a result: Cancelled stays false, and both values are stored as
    /// given.
    /// </summary>
    public RequestPasswordMessageResults(string password, bool shouldRemember)
    {
        Password = password;
        ShouldRemember = shouldRemember;
    }

    public string Password { get; }
    public bool ShouldRemember { get; }
    public bool Cancelled { get; private set; }
}
