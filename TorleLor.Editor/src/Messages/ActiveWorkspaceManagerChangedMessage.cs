namespace TorleLor.Editor.Messages;

/// <summary>
/// Represents a message indicating that the active workspace manager has changed within the simulation editor.
/// </summary>
/// <remarks>This message is typically used to notify interested components or services that the user has switched
/// to a different workspace manager instance. Consumers can use the provided <see
/// cref="Interfaces.IEditorWorkspaceManager"/> to perform operations relevant to the newly active workspace.</remarks>
/// <param name="WorkspaceManager">The workspace manager instance that is now active. This parameter cannot be null.</param>
public record ActiveWorkspaceManagerChangedMessage(Interfaces.IEditorWorkspaceManager WorkspaceManager);
