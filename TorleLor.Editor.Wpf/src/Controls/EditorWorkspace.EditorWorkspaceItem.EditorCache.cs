/*
 * Holds the workspace's item cache. Assigning a new cache moves the ContentUpdated subscription
 * from the old cache to the new one, wraps the new cache in a fresh EditorItemCacheManagerWpf and
 * copies its counts into the workspace properties.
 */
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;

namespace TorleLor.Editor.Controls;

/// <summary>
/// This parial class of EditorWorkspace handle the access to the EditorItems of the workspace.
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    public EditorItemCache EditorCache
    {
        get => _EditorItemCache;
        private set
        {
            // Unsubscribing before the swap stops the old cache from still calling
            // EditorItemCache_ContentUpdated on this workspace.
            if (_EditorItemCache is not null) _EditorItemCache.ContentUpdated -= new EventHandler(EditorItemCache_ContentUpdated);

            _EditorItemCache = value;
            // The manager is rebuilt even for a null value, while SetCacheProperties ignores null
            // and keeps the old counts.
            EditorItemCacheManager = new EditorItemCacheManagerWpf(value);
            
            SetCacheProperties(value);

            if (_EditorItemCache is not null) _EditorItemCache.ContentUpdated += new EventHandler(EditorItemCache_ContentUpdated);
        }
    }

    public SiMon_Classes.clsCacheBase SiMonCache { get; private set; }
}
