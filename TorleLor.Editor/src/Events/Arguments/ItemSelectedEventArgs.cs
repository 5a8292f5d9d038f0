/*
 * Event data for a selected item. The one-argument constructor leaves IsReadOnly false, so a
 * read-only selection needs the two-argument form.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class ItemSelectedEventArgs : EventArgs
{
    public object SelectedItem { get; }
    public bool IsReadOnly { get; }

    public ItemSelectedEventArgs(object selectedItem)
    {
        SelectedItem = selectedItem;
    }
    
    public ItemSelectedEventArgs(object selectedItem, bool isReadOnly)
    {
        SelectedItem = selectedItem;
        IsReadOnly = isReadOnly;
    }
}
