using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for search progress being updated
/// </summary>
public record EditorPageSearchUpdateMessage;
