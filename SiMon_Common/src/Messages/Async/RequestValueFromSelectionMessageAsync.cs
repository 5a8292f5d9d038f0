/*
 * Asks a receiver to let the user pick strings from a list, with optional preselected entries and
 * an optional multiple-choice mode. The reply lists the chosen strings, or an empty list together
 * with a cancelled marker. Both the request and the result keep the lists they are given by
 * reference.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestValueFromSelectionMessage"/>.
/// </summary>
public class RequestValueFromSelectionMessageAsync(string title, string message, List<string> selectableItems, List<string>? preselectedItems = null, bool multipleChoicesAllowed = false) : AsyncRequestMessage<RequestValueFromSelectionMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
    public bool MultipleChoicesAllowed { get; } = multipleChoicesAllowed;

    public List<string> SelectableItems { get; } = selectableItems;
    /// <summary>
    /// A null argument becomes a new empty list, so receivers never get null preselections.
    /// </summary>
    public List<string> PreselectedItems { get; } = preselectedItems ?? [];
}

public class RequestValueFromSelectionMessageResults
{
    /// <summary>
    /// Uses the private constructor, so SelectedValues is an empty list and never null.
    /// </summary>
    public static RequestValueFromSelectionMessageResults CancelledResult => new RequestValueFromSelectionMessageResults{Cancelled = true};
    private RequestValueFromSelectionMessageResults()
    {
        SelectedValues = [];
    }
    /// <summary>
    /// Wraps the single string in a new one-element list.
    /// </summary>
    public RequestValueFromSelectionMessageResults(string selectedValue)
    {
        SelectedValues = [selectedValue];
    }
    /// <summary>
    /// Stores the caller's list as it is, without copying it.
    /// </summary>
    public RequestValueFromSelectionMessageResults(List<string> selectedValues)
    {
        SelectedValues = selectedValues;
    }
    
    public List<string> SelectedValues { get; }
    public bool Cancelled { get; private set; }
}
