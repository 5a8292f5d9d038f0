/*
 * Asks a receiver to let the user pick a colour, starting from a preselected one. The reply is a
 * result object that holds either the chosen DialogColor or a cancelled marker.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using SiMon_Common.Models;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestColorMessage"/>.
/// </summary>
public class RequestColorMessageAsync(string title, string message, DialogColor preselectedColor) : AsyncRequestMessage<RequestColorMessageResult>, IMessage
{
    public string Title { get; } = title;
    public string Message { get; } = message;
    public DialogColor PreselectedColor { get; } = preselectedColor;
}

public class RequestColorMessageResult
{
    /// <summary>
    /// Built fresh on every access; SelectedColor keeps its default value in a cancelled result, so
    /// check Cancelled first.
    /// </summary>
    public static RequestColorMessageResult CancelledResult => new RequestColorMessageResult{Cancelled = true};
    public RequestColorMessageResult(DialogColor resultingColor)
    {
        SelectedColor = resultingColor;
    }

    /// <summary>
    /// Private, so outside code can only make a result either with a colour or through
    /// CancelledResult.
    /// </summary>
    private RequestColorMessageResult()
    {
    }

    public DialogColor SelectedColor { get; }
    public bool Cancelled { get; private set; }
}
