using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf : EditorItemCacheManager
    {
        /// <summary>
        /// Wraps the given cache; every add, update and remove in the partial files writes into it
        /// and raises its change notifications.
        /// </summary>
        public EditorItemCacheManagerWpf(EditorItemCache editorItemCache) : base(editorItemCache)
        {
        }

        /// <summary>
        /// Creates a manager with a new, empty cache
        /// </summary>
        public static EditorItemCacheManagerWpf Empty => new EditorItemCacheManagerWpf(new EditorItemCache());
    }
}
