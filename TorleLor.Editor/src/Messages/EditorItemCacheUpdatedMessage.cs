using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message alerting consumers that the editor item cache has been updated
/// </summary>
public class EditorItemCacheUpdatedMessage { }
