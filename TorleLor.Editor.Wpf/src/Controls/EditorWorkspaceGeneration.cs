/*
 * Rebuilds the workspace's IO connections from an item cache while a busy indicator is shown, then
 * links connection items to trigger macros. The containers currently on ContentGrid are indexed by
 * ID and passed, with a cache manager for the given cache, to the cache-based generator.
 */
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Services;
using TorleLor.Client.Library.Interfaces.Services;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace
    {
        /// <summary>
        /// Macro references are set only after generation finishes. The finally block hides the
        /// busy indicator even when generation throws.
        /// </summary>
        public async Task GenerateIOConnections(EditorItemCache editorCache, List<DataKonfigTriggerMacro> triggerMacros,
        ILogger? logger = null, IProgress<clsDateString>? progress = null)
        {
            try
            {
                await ShowBusy(true, "Generate connections");
                var editorCacheManager = EditorItemCacheManager;

                // Use new cache mananger if different cache is used
                if (editorCacheManager.EditorItemCache != editorCache)
                {
                    editorCacheManager = new EditorItemCacheManagerWpf(editorCache);
                }

                var ioContainerItems = ContentGrid.Children.OfType<IIOElementContainer>();
                var ioContainerItemsWithValidID = ioContainerItems.Where(x => x.ID != Guid.Empty);
                var ioContainerDictionary = new Dictionary<Guid, IIOElementContainer>();

                foreach (var item in ioContainerItemsWithValidID)
                {
                    var itemID = item.ID;

                    if (itemID == Guid.Empty)
                    {
                        continue;
                    }

                    // Dictionary.Add throws if two containers share an ID, which ends generation
                    // before any connections are generated.
                    ioContainerDictionary.Add(itemID, item);
                }

                await GenerateIOConnectionsBasedOnCache(editorCacheManager, ioContainerDictionary, logger, progress);

                SetConnectionItemMacroReferences(triggerMacros);
            }
            finally
            {
                await ShowBusy(false, "");
            }
        }
    }
}
