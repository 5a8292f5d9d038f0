/*
 * Search event data that can only be created through the Search and Reset factories, because both
 * constructors are private.
 */
using System;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class SearchHasBeenUpdatedEventArgs : EventArgs
{
    public SearchEventType SearchEventType { get; }
    public SearchType SearchType { get; } 
    public string SearchTerm { get; } = string.Empty;

    /// <summary>
    /// Leaves SearchEventType at its default, Search, so a search does not need an explicit event
    /// type.
    /// </summary>
    private SearchHasBeenUpdatedEventArgs(string searchTerm, SearchType searchType)
    {
        SearchTerm = searchTerm;
        SearchType = searchType;
    }

    /// <summary>
    /// After Reset, SearchTerm stays empty and SearchType stays Unset, which is its default.
    /// </summary>
    private SearchHasBeenUpdatedEventArgs(SearchEventType searchEventType)
    {
        SearchEventType = searchEventType;
    }
    
    public static SearchHasBeenUpdatedEventArgs Search(string searchTerm, SearchType searchType) => new(searchTerm, searchType);
    public static SearchHasBeenUpdatedEventArgs Reset() => new(SearchEventType.Reset);
}
