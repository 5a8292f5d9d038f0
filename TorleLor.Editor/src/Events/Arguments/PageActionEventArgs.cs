/*
 * Page event data extended with the requested page action, such as clearing or exporting that
 * page.
 */
using TorleLor.Editor.Enums.Flyout;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Events.Arguments;

public class PageActionEventArgs : PageEventArgs
{
    public PageActionEventArgs(EditorPage page, PageAction action) : base(page)
    {
        Action = action;
    }
    
    public PageAction Action { get; }
}
