/*
 * Pointer event data with no fields; Empty is one shared instance that can be reused.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class PointerEventArgs : EventArgs
{
    public static PointerEventArgs Empty { get; } = new PointerEventArgs();

    public PointerEventArgs()
    {
    }
}
