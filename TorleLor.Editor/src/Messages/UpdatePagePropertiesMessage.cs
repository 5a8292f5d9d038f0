using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for when page properties have been updated and the page needs updating
/// </summary>
public class UpdatePagePropertiesMessage : EditorPageMessage
{
    /// <inheritdoc cref="UpdatePagePropertiesMessage"/>
    public UpdatePagePropertiesMessage(EditorPage page) : base(page) { }
}
