/*
 * Event data saying whether removing the selection affects connections only or all selected
 * elements.
 */
using System;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class RemoveSelectedElementsEventArgs : EventArgs
{
    public RemoveSelectedElementsEventArgs(RemoveSelectedElementsType type)
    {
        Type = type;
    }
    
    public RemoveSelectedElementsType Type { get; }
}
