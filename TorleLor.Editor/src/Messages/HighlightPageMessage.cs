using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Models;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for highlighting an item in a specified page
/// </summary>
public class HighlightPageItemsMessage
{
    /// <summary>
    /// The items to highlight
    /// </summary>
    public HashSet<DataItemBase> ItemsToHighlight { get; }

    /// <inheritdoc cref="HighlightPageItemsMessage"/>
    public HighlightPageItemsMessage(params DataItemBase[] itemsToHighlight) 
    {
        // Built as a new set so later changes to the caller's array cannot alter the message after
        // it is sent.
        HashSet<DataItemBase> itemsToHighlightSet = [];

        // Distinct is redundant with the HashSet, which already drops duplicates by the items'
        // equality; an empty array gives an empty set.
        foreach (var item in itemsToHighlight.Distinct())
            itemsToHighlightSet.Add(item);

        ItemsToHighlight = itemsToHighlightSet;
    }

    /// <inheritdoc cref="HighlightPageItemsMessage"/>
    public HighlightPageItemsMessage(IEnumerable<DataItemBase> itemsToHighlight)
    {
        // A fresh set is filled here too, so the message never shares the caller's collection.
        HashSet<DataItemBase> itemsToHighlightSet = [];

        // The sequence is enumerated once, right away; a null argument throws.
        foreach (var item in itemsToHighlight.Distinct())
            itemsToHighlightSet.Add(item);

        ItemsToHighlight = itemsToHighlightSet;
    }
}

/// <summary>
/// The message for highlighting an <see cref="EditorPage"/> in the workspace
/// </summary>
/// <param name="PageWrapper">The <see cref="EditorPageWrapper"/> to highlight</param>
public record HighlightPageMessage(EditorPageWrapper PageWrapper);
