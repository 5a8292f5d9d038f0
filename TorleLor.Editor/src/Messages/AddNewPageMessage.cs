using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message to use when sending a new page
/// </summary>
public class AddNewPageMessage : EditorPageMessage
{
    /// <inheritdoc cref="AddNewPageMessage"/>
    public AddNewPageMessage(EditorPage page) : base(page) { }
}
