/*
 * Holds the IO element passed to the IO mouse enter, mouse leave and selected handlers.
 */
using System;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Events.Arguments;

public class IOElementEventArgs : EventArgs
{
    public IOElementEventArgs(IIOElement ioElement)
    {
        IOElement = ioElement;
    }
    
    public IIOElement IOElement { get; }
}
