/*
 * Base event data that carries the editor page an event refers to.
 */
using System;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class PageEventArgs : EventArgs
{
    public EditorPage Page { get; } 

    public PageEventArgs(EditorPage page)
    {
        Page = page;
    }
}
