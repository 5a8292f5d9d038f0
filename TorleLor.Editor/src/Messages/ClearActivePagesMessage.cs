using CommunityToolkit.Mvvm.Messaging.Messages;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for clearing all active editor pages
/// </summary>
public record ClearActivePagesMessage;
