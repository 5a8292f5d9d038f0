using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Lines.LineGeneration;
using TorleLor.Editor.Controls.Other;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Controls.Workspace.Factories;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Helper;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.IO;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.Graphics;
using TorleLor.Editor.Services;
using TorleLor.Editor.WpfAttached;
using TorleLor.Client.Library.Interfaces.Services;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace
    {
        public async Task<List<IEditorWorkspaceItem>> GenerateWorkspaceItems(EditorItemCache editorCache, clsCacheBase simonCache,
            IEditorItemServiceManager serviceManager, ICacheService macroEditorCacheService, IConfiguration configuration,
            IImageHandlerService imageHandlerService, ILogger? logger = null, IProgress<clsDateString>? progress = null)
        {
            var generatedItems = new List<IEditorWorkspaceItem>();

            logger?.LogInformation($"Info: Build editor view from editor cache");
            var editorCacheManager = new EditorItemCacheManagerWpf(editorCache);

            var currentLog = string.Empty;

            // The index is used as the display name when an item has no description.
            for (int i = 0; i < editorCache.Items.Count; i++)
            {
                var cacheItem = editorCache.Items[i];
                EditorWorkspaceItem newItem;

                EditorItemFactory itemFactory = new(serviceManager, macroEditorCacheService,
                    configuration, imageHandlerService);

                // If one item fails, the failure is logged and generation continues with the next
                // item, so the result can be shorter than the cache.
                try
                {
                    newItem = itemFactory.GenerateEditorItem(cacheItem, simonCache);

                    currentLog = newItem switch
                    {
                        EditorZone => $"Added Zone:",
                        EditorTextItem => $"Added textItem: ",
                        EditorGroup => $"Added group: ",
                        EditorItemContainer i1 => $"Added IOItem: ",
                        _ => $"Added unknownItem: "
                    };
                } catch (Exception ex)
                {

                    currentLog = $"Warning: Failed: {ex.Message}";
                    logger?.LogInformation(currentLog);
                    continue;
                }

                // Cache updates are queued and run once after all items are generated, so the
                // cache is not changed while it is being enumerated by index.
                CmdCacheUpdateAgent.AddCommand(newItem, cacheItem, editorCache, simonCache, CacheUpdateCommand.GenerateEditorItem);

                generatedItems.Add(newItem);

                string currentLogString = $"{currentLog} {newItem.Item.ToString()}";
                logger?.LogInformation(currentLogString);

                if (progress is not null)
                {
                    string displayName;

                    if (cacheItem.SimonItemDesc is not null)
                    {
                        displayName = cacheItem.SimonItemDesc.ToString();
                    } else
                    {
                        displayName = i.ToString();
                    }

                    var dateString = new clsDateString(currentLogString, displayName);
                    progress.Report(dateString);
                }
            }

            if (CmdCacheUpdateAgent.HasCommands())
            {
                CmdCacheUpdateAgent.ExecuteCommands();
                CmdCacheUpdateAgent.ClearCommands();
            }

            return generatedItems;
        }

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
                // Items with an empty ID are skipped, because they cannot be matched to a
                // connection endpoint.
                var ioContainerItemsWithValidID = ioContainerItems.Where(x => x.ID != Guid.Empty);
                var ioContainerDictionary = new Dictionary<Guid, IIOElementContainer>();

                foreach (var item in ioContainerItemsWithValidID)
                {
                    var itemID = item.ID;

                    if (itemID == Guid.Empty)
                    {
                        continue;
                    }

                    // Add throws if two items share an ID; the finally block still clears the busy
                    // state.
                    ioContainerDictionary.Add(itemID, item);
                }

                await GenerateIOConnectionsBasedOnCache(editorCacheManager, ioContainerDictionary, logger, progress);

                // Macro references are set only after all connections exist.
                SetConnectionItemMacroReferences(triggerMacros);
            }
            finally
            {
                await ShowBusy(false, "");
            }
        }
    }
}
