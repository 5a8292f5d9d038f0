/*
 * Event data with two settable undo flags; both are false by default.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class UndoEventArgs : EventArgs
{
    public bool UndoChangesBefore { get; set; }
    
    public bool UndoOnlyChangesBefore { get; set; }
}
