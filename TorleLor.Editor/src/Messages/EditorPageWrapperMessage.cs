using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The base message for messages that carry an <see cref="EditorPageWrapper"/>
/// </summary>
public abstract class EditorPageWrapperMessage
{
    /// <summary>
    /// The <see cref="EditorPageWrapper"/> the message is about
    /// </summary>
    public EditorPageWrapper PageWrapper { get; }

    /// <inheritdoc cref="EditorPageWrapperMessage"/>
    protected EditorPageWrapperMessage(EditorPageWrapper pageWrapper) => PageWrapper = pageWrapper;
}
