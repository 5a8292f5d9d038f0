using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for asking to restore a hidden <see cref="EditorPage"/>
/// </summary>
public class RestoreHiddenPageMessage : EditorPageMessage
{
    /// <inheritdoc cref="RestoreHiddenPageMessage"/>
    public RestoreHiddenPageMessage(EditorPage page) : base(page) { }
}
