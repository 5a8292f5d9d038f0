/*
 * Empty event data for the pointer leaving an item selection list.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class ItemSelectionListMouseLeaveEventArgs : EventArgs
{
    public ItemSelectionListMouseLeaveEventArgs()
    {
    }
}
