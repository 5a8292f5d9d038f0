using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for reloading <see cref="EditorPage"/> items through the <see cref="EditorPageWrapper"/>
/// </summary>
public class ReloadPageMessage : EditorPageWrapperMessage
{ 
    /// <inheritdoc cref="ReloadPageMessage"/>
    public ReloadPageMessage(EditorPageWrapper pageWrapper) : base(pageWrapper) { }
}
