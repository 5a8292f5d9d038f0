using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for changing the editor workspace
/// </summary>
/// <param name="Data">The data containing which workspace to be switched to and additional required properties</param>
public record ChangeWorkspaceMessage(ChangeEditorWorkspaceData Data);
