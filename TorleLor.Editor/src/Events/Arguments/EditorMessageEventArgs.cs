/*
 * Event data with a SetMessage flag and an optional message type; both stay settable.
 */
using System;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Events.Arguments;

public class EditorMessageEventArgs : EventArgs
{
    public bool SetMessage { get; set; }
    
    public EditorMessageType? MessageType { get; set; }
}
