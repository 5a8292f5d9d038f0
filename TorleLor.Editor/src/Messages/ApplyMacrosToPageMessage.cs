using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for when the user wants to activate all <see cref="EditorPageMacro"/>
/// </summary>
public class ActivateAllPageMacrosMessage : EditorPageMessage
{
    /// <inheritdoc cref="ActivateAllPageMacrosMessage"/>
    public ActivateAllPageMacrosMessage(EditorPage page) : base(page) { }
}

/// <summary>
/// The message for when the user wants to deactivate all <see cref="EditorPageMacro"/>
/// </summary>
public class DeactivateAllPageMacrosMessage : EditorPageMessage
{
    /// <inheritdoc cref="DeactivateAllPageMacrosMessage"/>
    public DeactivateAllPageMacrosMessage(EditorPage page) : base(page) { }
}
