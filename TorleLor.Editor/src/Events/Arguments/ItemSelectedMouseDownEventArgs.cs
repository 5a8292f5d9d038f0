/*
 * Event data holding the item selected on mouse down, typed as object.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class ItemSelectedMouseDownEventArgs : EventArgs
{
    public object SelectedItem { get; }

    public ItemSelectedMouseDownEventArgs(object selectedItem)
    {
        SelectedItem = selectedItem;
    }
}
