/*
 * Event data carrying the line transformation mode to apply, either Straight or Smart.
 */
using System;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class TransformLinesEventArgs : EventArgs
{
    public TransformLinesEventArgs(TransformLineMode mode)
    {
        Mode = mode;
    }
    
    public TransformLineMode Mode { get; }
}
