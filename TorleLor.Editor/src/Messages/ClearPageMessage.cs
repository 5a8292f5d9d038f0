using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for clearing <see cref="EditorPage"/> items through the <see cref="EditorPageWrapper"/>
/// </summary>
public class ClearPageMessage : EditorPageWrapperMessage
{
    /// <inheritdoc cref="ClearPageMessage"/>
    public ClearPageMessage(EditorPageWrapper pageWrapper) : base(pageWrapper) { }
}
