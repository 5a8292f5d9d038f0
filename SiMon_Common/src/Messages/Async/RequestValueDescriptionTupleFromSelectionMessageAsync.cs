/*
 * Asks a receiver to let the user pick from value and description pairs, in single-choice or
 * multiple-choice mode. The reply lists the chosen pairs, or an empty list together with a
 * cancelled marker. Both the request and the result keep the given lists by reference.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestValueDescriptionTupleFromSelectionMessage"/>.
/// </summary>
public class RequestValueDescriptionTupleFromSelectionMessageAsync(string title, string message, List<(string Value,string Description)> selectableItems, bool multipleChoicesAllowed = false) : AsyncRequestMessage<RequestValueDescriptionTupleFromSelectionMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
    public bool MultipleChoicesAllowed { get; } = multipleChoicesAllowed;

    public List<(string Value,string Description)> SelectableItems { get; } = selectableItems;
}

public class RequestValueDescriptionTupleFromSelectionMessageResults
{
    public static RequestValueDescriptionTupleFromSelectionMessageResults CancelledResult => new RequestValueDescriptionTupleFromSelectionMessageResults{Cancelled = true};
    /// <summary>
    /// Private, so an empty result from outside comes only from CancelledResult or from passing an
    /// empty list.
    /// </summary>
    private RequestValueDescriptionTupleFromSelectionMessageResults()
    {
        SelectedValues = [];
    }
    /// <summary>
    /// Wraps one pair in a new one-element list. For example, ("1", "On") gives
    /// SelectedValues.Count == 1.
    /// </summary>
    public RequestValueDescriptionTupleFromSelectionMessageResults((string Value,string Description) selectedValue)
    {
        SelectedValues = [selectedValue];
    }
    /// <summary>
    /// Keeps the caller's list instance, so changes made to it later show up in SelectedValues.
    /// </summary>
    public RequestValueDescriptionTupleFromSelectionMessageResults(List<(string Value,string Description)> selectedValues)
    {
        SelectedValues = selectedValues;
    }
    
    /// <summary>
    /// The initializer runs first, but every constructor then assigns the property again, so this
    /// empty list is always replaced.
    /// </summary>
    public List<(string Value,string Description)> SelectedValues { get; } = [];
    public bool Cancelled { get; private set; }
}
