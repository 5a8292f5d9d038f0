/*
 * Reports that an editor item cache was updated, passing that cache.
 */
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces;

public interface IMacroEditorCommandCaller
{
    void EditorItemCacheUpdated(EditorItemCache itemCache);
}
