/*
 * Page event data extended with an unlisted page action, such as export, preview, restore or
 * showing issues.
 */
using System;
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class UnlistedPageActionEventArgs : PageEventArgs
{
    public UnlistedPageActionEventArgs(EditorPage page, UnlistedPageAction action) : base(page)
    {
        Action = action;
    }
    
    public UnlistedPageAction Action { get; }
}
