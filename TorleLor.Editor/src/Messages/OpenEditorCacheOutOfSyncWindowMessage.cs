/*
 * Defines a message record, marked with IMessage, that carries a cache together with an item
 * finder result.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SiMon_Classes;
using SiMon_Common.Interfaces;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Messages
{

	public record OpenEditorCacheOutOfSyncWindowMessage(clsCacheBase Cache, EditorItemFinderResult ItemFinderResult) : IMessage;

}
