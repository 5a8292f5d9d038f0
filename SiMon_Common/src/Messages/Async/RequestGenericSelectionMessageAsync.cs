/*
 * Asks a receiver to let the user choose among selectable items, with optional preselected items
 * and an optional multiple-choice mode. The reply is a result object that holds the chosen items,
 * or an empty collection together with a cancelled marker. Both the request and the result keep
 * the collections they are given by reference, so later changes to those collections show through.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Common.Interfaces;
using SiMon_Common.Models;
using System.Collections.ObjectModel;

namespace SiMon_Common.Messages.Async;
/// <summary>
/// This is the async version of <see cref="RequestGenericSelectionMessage"/>.
/// </summary>
public class RequestGenericSelectionMessageAsync(string title, string message, ObservableCollection<GenericDialogSelectable> selectableItems, ObservableCollection<GenericDialogSelectable>? preselectedItems = null, bool multipleChoicesAllowed = false) : AsyncRequestMessage<RequestGenericSelectionMessageResults>, IMessage
{
    public string Title { get; } = title;

    public string Message { get; } = message;
    public bool MultipleChoicesAllowed { get; } = multipleChoicesAllowed;

    public ObservableCollection<GenericDialogSelectable> SelectableItems { get; } = selectableItems;
    /// <summary>
    /// A null argument is replaced by a new empty collection, so receivers never have to test
    /// PreselectedItems for null.
    /// </summary>
    public ObservableCollection<GenericDialogSelectable> PreselectedItems { get; } = preselectedItems ?? [];
}

public class RequestGenericSelectionMessageResults
{
    /// <summary>
    /// A new instance on every access, with an empty SelectedValues collection and Cancelled set to
    /// true.
    /// </summary>
    public static RequestGenericSelectionMessageResults CancelledResult => new RequestGenericSelectionMessageResults{Cancelled = true};
    /// <summary>
    /// Private, so outside code can only get an empty selection through CancelledResult or by
    /// passing an empty collection.
    /// </summary>
    private RequestGenericSelectionMessageResults()
    {
        SelectedValues = [];
    }
    /// <summary>
    /// Wraps the single item in a new one-element collection, so Count is 1.
    /// </summary>
    public RequestGenericSelectionMessageResults(GenericDialogSelectable selectedValue)
    {
        SelectedValues = [selectedValue];
    }
    /// <summary>
    /// Keeps the caller's collection instance rather than copying it.
    /// </summary>
    public RequestGenericSelectionMessageResults(ObservableCollection<GenericDialogSelectable> selectedValues)
    {
        SelectedValues = selectedValues;
    }
    
    public ObservableCollection<GenericDialogSelectable> SelectedValues { get; }
    public bool Cancelled { get; private set; }
}
