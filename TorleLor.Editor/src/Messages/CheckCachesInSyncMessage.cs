using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for running <see cref="SyncCheckEditorCacheService"/>
/// </summary>
public class CheckCachesInSyncMessage { }
