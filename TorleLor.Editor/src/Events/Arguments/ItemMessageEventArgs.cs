/*
 * Event data carrying a message string; the constructor argument replaces the empty default.
 */
using System;

namespace TorleLor.Editor.Events.Arguments;

public class ItemMessageEventArgs : EventArgs
{
    public string Message { get; } = "";

    public ItemMessageEventArgs(string message)
    {
        Message = message;
    }
}
