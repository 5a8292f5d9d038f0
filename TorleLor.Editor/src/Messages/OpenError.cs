/*
 * Defines two message records: one carries a cache manager and an editor item for model
 * configuration, and the other requests the activity log.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Messages
{

	public record OpenModelConfigurationMessage(EditorItemCacheManager CacheManager, IMacroEditorItem MacroEditorItem);

	public record OpenActivityLogMessage(bool CloseAllFlyouts = false);

}
