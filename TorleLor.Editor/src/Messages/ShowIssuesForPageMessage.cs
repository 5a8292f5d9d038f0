using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for initiating showing issues for the page
/// </summary>
public class ShowIssuesForPageMessage : EditorPageMessage
{
    /// <inheritdoc cref="ShowIssuesForPageMessage"/>
    public ShowIssuesForPageMessage(EditorPage page) : base(page) { }
}
