using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The messages for initiating removal of the page
/// </summary>
public class RemovePageMessage : EditorPageMessage
{ 
    /// <inheritdoc cref="RemovePageMessage"/>
    public RemovePageMessage(EditorPage page) : base(page) { }
}
