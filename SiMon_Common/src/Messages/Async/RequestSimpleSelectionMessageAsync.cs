/*
 * Asks a receiver to let the user pick one string from a list. The reply holds the chosen string
 * or a cancelled marker. The request list is kept by reference.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages.Async;

public class RequestSimpleSelectionMessageAsync(string title, string message, List<string> selectableItems) : AsyncRequestMessage<RequestSimpleSelectionMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
    public bool MultipleChoicesAllowed { get; }

    public List<string> SelectableItems { get; } = selectableItems;
}

public class RequestSimpleSelectionMessageResults
{
    /// <summary>
    /// Goes through the private constructor, so a cancelled result carries an empty string rather
    /// than null.
    /// </summary>
    public static RequestSimpleSelectionMessageResults CancelledResult => new RequestSimpleSelectionMessageResults{Cancelled = true};
    private RequestSimpleSelectionMessageResults()
    {
        // An empty string here is not a real selection, so callers should decide by Cancelled and
        // not by the value.
        SelectedValue = string.Empty;
    }
    public RequestSimpleSelectionMessageResults(string selectedValue)
    {
        SelectedValue = selectedValue;
    }
    
    public string SelectedValue { get; }
    public bool Cancelled { get; private set; }
}
