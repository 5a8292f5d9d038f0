using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The base message for messages that carry an <see cref="EditorPage"/>
/// </summary>
public abstract class EditorPageMessage
{
    /// <summary>
    /// The <see cref="EditorPage"/> the message is about
    /// </summary>
    public EditorPage Page { get; }

    /// <inheritdoc cref="EditorPageMessage"/>
    protected EditorPageMessage(EditorPage page) => Page = page;
}
