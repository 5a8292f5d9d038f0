/*
 * Asks a receiver to prompt for free text with a title, a message and a suggested value. The reply
 * holds the entered text or a cancelled marker.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;

public class RequestUserInputMessageAsync(string title, string message, string suggestion) : AsyncRequestMessage<RequestUserInputMessageResults>, IMessage
{
    public string Title { get; } = title;
    public string Message { get; } = message;
    
    public string Suggestion { get; } = suggestion;
}

public class RequestUserInputMessageResults
{
    /// <summary>
    /// Input stays null in this result, and only Cancelled is true.
    /// </summary>
    public static RequestUserInputMessageResults CancelledResult => new RequestUserInputMessageResults{Cancelled = true};
    private RequestUserInputMessageResults()
    {
    }
    /// <summary>
    /// Stores the text exactly as given, and Cancelled stays false.
    /// </summary>
    public RequestUserInputMessageResults(string input)
    {
        Input = input;
    }

    public string Input { get; }
    public bool Cancelled { get; private set; }
}
