/*
 * Builds the editor workspace from caches and manages its page layers.
 * GenerateWorkspaceWithoutLines places the cached items on the canvas in batches, yielding to the
 * dispatcher between batches. GenerateIOConnections then indexes the input/output containers by
 * ID, asks a cache manager for the connections and adds them as lines. Only after that can trigger
 * macros be bound to lines, because SetConnectionItemMacroReferences walks the existing lines. The
 * layer commands edit Layers and each layer's ElementInfos/Elements, copy Layers back into
 * EditorCache where membership of the list changes, and refresh the layer visuals. The highlight
 * commands toggle highlighting through messages on ControlMessenger.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using SiMon_Common.Messages.Async;
using SiMon_Common.Models;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Services;
using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
    {
        #region "Methods"

        #region Cache

        /// <summary>
        /// Shows the busy indicator for the whole run; the finally block clears it even when
        /// connection generation or the macro binding throws.
        /// </summary>
        public async Task GenerateIOConnections(EditorItemCache editorCache, List<EditorWorkspaceItem> workspaceItems, List<DataKonfigTriggerMacro> triggerMacros, ILogger? logger = default, IProgress<clsDateString>? progress = null)
        {
            try
            {
                await ShowBusy(true, "Generate connections");

                // When the given cache equals the one held by the workspace's own manager, that
                // manager is reused; otherwise a new WPF manager is built around the given cache.
                var manager = (EditorItemCacheManager.EditorItemCache == editorCache) ? EditorItemCacheManager : new EditorItemCacheManagerWpf(editorCache);
                var ioContainerItems = workspaceItems.OfType<IIOElementContainer>();
                // Containers whose ID is Guid.Empty are left out of the lookup handed to the cache
                // manager.
                var ioContainerItemsWithValidID = ioContainerItems.Where(x => x.ID != Guid.Empty);
                var ioContainerDictionary = new Dictionary<Guid, IIOElementContainer>();
                foreach (var item in ioContainerItemsWithValidID)
                {
                    var itemID = item.ID;
                    if (itemID == Guid.Empty) continue;
                    // Dictionary.Add throws ArgumentException when two containers share a
                    // non-empty ID, which aborts generation before any connection is added.
                    ioContainerDictionary.Add(itemID, item);
                }

                await GenerateIOConnectionsBasedOnCache(manager, ioContainerDictionary, logger, progress);

                // Runs after the connections exist as lines, since macro binding iterates the
                // current lines and returns early when there are none.
                SetConnectionItemMacroReferences(triggerMacros);
            }
            finally
            {
                await ShowBusy(false);
            }
        }

        /// <summary>
        /// Resolves output DK references, then macro item references, then the line macros. Each
        /// step reads SiMonCache and silently does nothing when it is null.
        /// </summary>
        public void SetConnectionReferences(List<DataKonfigTriggerMacro> triggerMacros)
        {
            SetMacroItemOutputDKs();
            SetMacroItemReferences();
            SetConnectionItemMacroReferences(triggerMacros);
        }

        private void ClearCurrentWorkspace()
        {
            // Line bookkeeping and the line canvas are cleared before the items they connect are
            // removed.
            _LineDictionary.Clear();
            _EditorItemLines.Clear();
            LineContainer.Children.Clear();

            // Handlers must be detached while the items are still children of ContentGrid; after
            // Children.Clear they can no longer be enumerated from here.
            foreach (var element in ContentGrid.Children)
            {
                if (element is not EditorWorkspaceItem workspaceItem) continue;

                RemoveWorkspaceItemHandler(workspaceItem);
            }

            ContentGrid.Children.Clear();

            ClearSearchResults();

            ClearSelectedItems(true);
        }

        public async Task<List<EditorWorkspaceItem>> GenerateWorkspaceWithoutLines(clsCacheBase simonCache, EditorItemCacheManagerWpf editorCacheManager, IEditorItemServiceManager serviceManager, ICacheService macroEditorCacheService, IConfiguration configuration, IImageHandlerService imageHandlerService, ILogger? logger = default, IProgress<clsDateString>? progress = null)
        {
            // Item placement is async because it yields to the dispatcher; UpdateLayout then
            // forces a measure/arrange pass so the items have final layout before the search grid
            // is refreshed.
            var generatedWorkspaceItems = await GenerateWorkspaceItems(simonCache, editorCacheManager, serviceManager, macroEditorCacheService, configuration, imageHandlerService, logger, progress);
            this.UpdateLayout();
            UpdateSearchGridIfNecessary(true);
            return generatedWorkspaceItems;
        }

        private async Task<List<EditorWorkspaceItem>> GenerateWorkspaceItems(clsCacheBase simonCache, EditorItemCacheManagerWpf editorCacheManager, IEditorItemServiceManager serviceManager, ICacheService macroEditorCacheService, IConfiguration configuration, IImageHandlerService imageHandlerService, ILogger? logger = default, IProgress<clsDateString>? progress = null)
        {
            // Both read-only modes are passed on as a single read-only flag for item generation.
            var isReadOnly = CurrentMode is CurrentEditorMode.OnlyRead or CurrentEditorMode.ReadOnlyResults;

            var generatedWorkspaceItems = editorCacheManager.GenerateWorkspaceItems(simonCache, serviceManager, macroEditorCacheService, ControlMessenger, configuration, imageHandlerService, logger, progress, isReadOnly);

            // The counter is tested before it is incremented, so the first item already triggers a
            // pause; with _RasterSize 10 the loop pauses after items 0, 10, 20 and so on.
            // _RasterSize must be non-zero or the modulo throws DivideByZeroException.
            var yieldCounter = 0;
            var initArgs = AddWorkspaceItemArgs.Init;
            foreach (var (item, pointPosition) in generatedWorkspaceItems)
            {
                var position = pointPosition.ToTuple();
                AddWorkspaceItem(item, position, initArgs);

                if (yieldCounter % _RasterSize == 0)
                {
                    // The short delay plus a yield at ApplicationIdle lets the UI render and
                    // process input between batches instead of freezing during a large load.
                    await Task.Delay(5);
                    await Dispatcher.Yield(DispatcherPriority.ApplicationIdle);
                }
                yieldCounter++;
            }

            UpdateSearchGridIfNecessary(true);

            UpdateSearch();

            // Applies the selected layer's visibility and opacity settings to the newly added
            // items.
            UpdateLayerVisuals(SelectedPageLayer);

            SendRefreshDatakonfigInputsMessage(Guid.Empty, false, null, true);

            // Returns the items in generation order with their positions dropped.
            return generatedWorkspaceItems.ConvertAll(x => x.Item1);
        }

        private async Task GenerateIOConnectionsBasedOnCache(EditorItemCacheManagerWpf editorCacheManager, Dictionary<Guid, IIOElementContainer> connectableItems, ILogger? logger = default, IProgress<clsDateString>? progress = null)
        {
            // The connection generation itself runs synchronously; the awaited completed task only
            // satisfies the async signature.
            var generatedIOConnections = editorCacheManager.GenerateIOConnections(connectableItems, logger, progress);

            AddConnections(generatedIOConnections, false);

            await Task.CompletedTask;
        }

        public void BringWorkspaceInPosition(ContentPosition position)
        {
            // Does nothing when the zoom-and-pan control has not been created yet.
            _ZoomAndPanControl?.SetContentPosition(position);
        }

        private void SetMacroItemReferences()
        {
            // Each macro item on ContentGrid is given the current SiMonCache; without a cache the
            // method leaves the items unchanged.
            var currentCache = SiMonCache;

            if (currentCache is null) return;

            var macroItems = ContentGrid.Children.OfType<IMacroEditorItem>().ToList();

            if (macroItems.Count > 0)
            {
                foreach (var macroItem in macroItems)
                {
                    macroItem.SetMacroItemReference(currentCache);
                }
            }
        }

        private void SetMacroItemOutputDKs()
        {
            // Same traversal as SetMacroItemReferences, but it resolves the DK references of each
            // macro item's outputs.
            var currentCache = SiMonCache;

            if (currentCache is null) return;

            var macroItems = ContentGrid.Children.OfType<IMacroEditorItem>().ToList();

            if (macroItems.Count > 0)
            {
                foreach (var macroItem in macroItems)
                {
                    macroItem.SetDKReferencesForOutputs(currentCache);
                }
            }
        }

        /// <summary>
        /// Binds a cached macro to every line whose connection has a trigger macro. Lines without a
        /// match keep whatever MacroInstance they had.
        /// </summary>
        private void SetConnectionItemMacroReferences(List<DataKonfigTriggerMacro> triggerMacros)
        {
            var currentCache = SiMonCache;

            if (currentCache is null) return;

            var currentLines = GetCurrentLines();
            if (currentLines is null || currentLines.Count == 0) return;

            // A lookup groups entries by ConnectionID, so its Count is the number of distinct IDs.
            // For example, entries with IDs A, A and B give a count of 2 against 3 entries, which
            // is only traced; for A the first entry in list order is used.
            var macroLookup = triggerMacros.ToLookup(x => x.ConnectionID);

            if (macroLookup.Count != triggerMacros.Count)
            {
                Trace.TraceInformation("There are some duplicate trigger macros");
            }

            foreach (var line in currentLines)
            {
                // _LineDictionary is searched by its second key, the line, to find the connection
                // it draws; lines without a connection are skipped.
                if (!_LineDictionary.TryGetValueByKey2(line, out var connection) || connection is null) continue;

                var connectionID = connection.ID;
                if (connectionID == default) continue;

                // Scans the lookup groups for the matching key; null means no trigger macro
                // targets this connection.
                var macroPair = macroLookup.FirstOrDefault(x => x.Key == connectionID);
                if (macroPair is null) continue;

                var firstMacroItem = macroPair.FirstOrDefault();
                if (firstMacroItem is null) continue;

                // The macro is matched by an exact, case-sensitive ordinal name comparison against
                // the cache's macros.
                var foundMacroItem = currentCache.CachedMacros.FirstOrDefault(x => string.Equals(x.sName, firstMacroItem.MacroName));
                if (foundMacroItem is null) continue;

                line.MacroInstance = foundMacroItem!;
            }
        }

        private List<EditorLine> GetCurrentLines()
        {
            // Takes the line half of each line/connection pair as a snapshot list.
            return _LineDictionary.Select(x => x.Item2).ToList();
        }

        #region Analysis Window

        private void CachedConnectionsButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCacheAnalysisWindow(EditorCacheAnalysisViews.Connections);
        }

        private void CachedVariablesButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCacheAnalysisWindow(EditorCacheAnalysisViews.DKs);
        }

        private void CachedModelsButton_Click(object sender, RoutedEventArgs e)
        {
            OpenCacheAnalysisWindow(EditorCacheAnalysisViews.Macros);
        }

        /// <summary>
        /// Opening the window is left to whoever receives the message; without an editor cache no
        /// message is sent.
        /// </summary>
        private void OpenCacheAnalysisWindow(EditorCacheAnalysisViews startSection = EditorCacheAnalysisViews.About)
        {
            var currentEditorCache = EditorCache;

            if (currentEditorCache is null) return;

            var message = new OpenCacheAnalysisWindowMessage(currentEditorCache, startSection);
            ControlMessenger.Send(message);
        }

        #endregion

        #endregion

        /// <summary>
        /// Both macro item kinds map to Model and both annotation kinds to Annotation; any other
        /// item type yields Unknown.
        /// </summary>
        private static WorkspaceItemType GetWorkspaceItemType(EditorWorkspaceItem item)
        {
            if (item is MacroItem or ImageMacroItem) return WorkspaceItemType.Model;
            else if (item is TextAnnotationItem or ImageAnnotationItem) return WorkspaceItemType.Annotation;
            else if (item is DataKonfigItem) return WorkspaceItemType.Datakonfig;
            else return WorkspaceItemType.Unknown;
        }

        #region Layer functions

        [RelayCommand]
        public async Task AddNewLayer()
        {
            var layerCount = Layers.Count;
            // The suggested name uses the current layer count, so with three layers the default is
            // "New layer 3".
            var inputResult = await DialogService.SendUserInputRequest("Please enter a name for your new layer", "New layer", $"New layer {layerCount}");

            // A cancelled dialog (no string result) or a blank name aborts without creating a
            // layer.
            if (!inputResult.IsT0 || string.IsNullOrWhiteSpace(inputResult.AsT0)) return;

            var inputName = inputResult.AsT0;

            var tempGuid = Guid.NewGuid();

            var newLayer = new EditorPageLayer(tempGuid, inputName, WorkspaceLayerType.CustomVariedLayer)
            {
                Elements = [],
                IsVisible = true,
                Opacity = 1.0d,
            };

            Layers.Add(newLayer);

            // The subscription is removed again in RemoveExistingLayer; layers created elsewhere
            // are not subscribed here.
            newLayer.PropertyChanged += NewLayer_PropertyChanged;
            
            // EditorCache receives a new copy of the list, so it must be reassigned after every
            // change to Layers to stay in step.
            EditorCache.Layers = [.. Layers];


        }

        [RelayCommand]
        public async Task RemoveExistingLayer(EditorPageLayer layerToRemove)
        {
            if (layerToRemove is null) return;

            var layerName = layerToRemove.LayerName;

            // Only an explicit Yes continues; No and Cancel both leave the layers unchanged.
            var deleteResult = await DialogService.SendYesNoCancelRequest("Remove layer: " + layerName, "Do you want to remove the layer?", "deleteLayer");

            if (deleteResult.Result != YesNoCancelDialogResult.Yes) return;
            if (!(Layers.Count > 0)) return;

            if (layerToRemove is null) return;

            // If the layer is not in Layers, Remove returns false but the handler is still
            // detached and the cache list is still rewritten.
            Layers.Remove(layerToRemove);
            layerToRemove.PropertyChanged -= NewLayer_PropertyChanged;

            EditorCache.Layers = [.. Layers];

        }

        [RelayCommand]
        public async Task MoveItemToDifferentLayer(WorkspaceItemInfo workspaceItemInfo)
        {
            if (workspaceItemInfo is null) return;

            // Only custom layers can receive an element; the default, annotation, DK and macro
            // layers are not offered.
            var listOfOptions = Layers.Where(x => x.LayerType == WorkspaceLayerType.CustomVariedLayer).ToList();
            if (listOfOptions is null || !(listOfOptions.Count > 0)) return;

            // The element must currently belong to a custom layer; items that are only on built-in
            // layers cannot be moved.
            var currentLayer = Layers.FirstOrDefault(x => x.ElementInfos.Contains(workspaceItemInfo) && x.LayerType == WorkspaceLayerType.CustomVariedLayer);
            if (currentLayer is null) return;

            // Keys combine the name and the ID so that two layers with the same name remain
            // distinct choices, e.g. "Pipes (id)".
            var layerNameDict = listOfOptions.ToDictionary(layer => $"{layer.LayerName} ({layer.ID})", layer => layer);
            var layerNames = layerNameDict.Keys.ToList();

            var selectionResult = await DialogService.SendValueSelectionRequest(layerNames, default, false, $"Select the layer you want to transfer the element to", "Transfer element to another layer");
            if (!selectionResult.IsT0) return;

            // Only the first selected entry is used even if the dialog returns several.
            var selectedLayerKey = selectionResult.AsT0.FirstOrDefault();
            if (string.IsNullOrWhiteSpace(selectedLayerKey)) return;

            if (!layerNameDict.TryGetValue(selectedLayerKey, out var newLayer)) return;

            if (currentLayer == newLayer) return;

            var elementId = workspaceItemInfo.ItemId;

            // ElementInfos and the Elements ID list are updated together on both layers so that
            // they describe the same membership.
            currentLayer.ElementInfos.Remove(workspaceItemInfo);
            newLayer.ElementInfos.Add(workspaceItemInfo);
            currentLayer.Elements.Remove(elementId);
            newLayer.Elements.Add(elementId);

            UpdateLayerVisuals();
        }

        [RelayCommand]
        public async Task RemoveItemFromLayer(WorkspaceItemInfo workspaceItemInfo)
        {
            if (workspaceItemInfo is null) return;

            var currentLayer = Layers.FirstOrDefault(x => x.ElementInfos.Contains(workspaceItemInfo) && x.LayerType == WorkspaceLayerType.CustomVariedLayer);
            if (currentLayer is null) return;

            currentLayer.ElementInfos.Remove(workspaceItemInfo);
            // Elements is null-checked here, so a layer without an ID list still loses the info
            // entry.
            currentLayer.Elements?.Remove(workspaceItemInfo.ItemId);

            await Task.CompletedTask;

            UpdateLayerVisuals();
        }

        [RelayCommand]
        public async Task HighlightSingleElementOnLayer(WorkspaceItemInfo workspaceItemInfo)
        {
            if (workspaceItemInfo is null) return;

            // Selecting the currently highlighted item again acts as a toggle and clears the
            // highlight.
            if (_CurrentlyHighlightedItem is not null && _CurrentlyHighlightedItem == workspaceItemInfo)
            {
                await UnhighlightItems();
                return;
            }

            var contentItems = ContentGrid.Children;
            var annotationItems = AnnotationGrid.Children;

            var itemId = workspaceItemInfo.ItemId;
            var itemType = workspaceItemInfo.ItemType;

            EditorWorkspaceItem? foundItem = null;

            // For annotation items, search through annotation grid
            if (itemType == WorkspaceItemType.Annotation)
            {
                foreach (var annotationItem in annotationItems)
                {
                    if (annotationItem is not EditorWorkspaceItem workspaceItem) continue;

                    var workspaceItemId = workspaceItem.ID;
                    if (workspaceItemId != itemId) continue;

                    foundItem = workspaceItem;
                    break;
                }
            }
            else
            {
                // Search through content items (Macro, DataKonfig, etc.)
                foreach (var contentItem in contentItems)
                {
                    if (contentItem is not EditorWorkspaceItem workspaceItem) continue;

                    var workspaceItemId = workspaceItem.ID;
                    if (workspaceItemId != itemId) continue;

                    foundItem = workspaceItem;
                    break;
                }
            }

            // When the item cannot be found on either grid, the method returns without sending a
            // message or changing the recorded highlight.
            if (foundItem is null) return;

            // Create DataItemBase list with the found item
            var singleItemList = new List<EditorWorkspaceItem>(1) { foundItem };
            // The found item is converted to the data item list that the highlight message
            // carries.
            var dataItemBaseList = GetDataItemBaseList(singleItemList);

            // Send highlight message
            var highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            // Remembers the item so the next call with the same info unhighlights instead.
            _CurrentlyHighlightedItem = workspaceItemInfo;

            await Task.CompletedTask;
        }

        [RelayCommand]
        public async Task HighlightElementsOnLayer(EditorPageLayer layerToHighlight)
        {
            if (layerToHighlight is null) return;

            // Same toggle rule as for single items: the highlighted layer chosen again clears all
            // highlights.
            if (_CurrentlyHighlightedLayer is not null && _CurrentlyHighlightedLayer == layerToHighlight)
            {
                await UnhighlightItems();
                return;
            }

            var layerType = layerToHighlight.LayerType;

            switch (layerType)
            {
                case WorkspaceLayerType.DefaultLayer:
                    await HighlightDefaultLayerItems(layerToHighlight);
                    break;

                case WorkspaceLayerType.AnnotationLayer:
                    await HighlightAnnotationLayerItems(layerToHighlight);
                    break;

                case WorkspaceLayerType.DatakonfigLayer:
                    await HighlightDatakonfigLayerItems(layerToHighlight);
                    break;

                case WorkspaceLayerType.MacroItemLayer:
                    await HighlightMacroLayerItems(layerToHighlight);
                    break;

                case WorkspaceLayerType.CustomVariedLayer:
                    await HighlightVariedLayerItems(layerToHighlight);
                    break;

                // Any layer type without its own handler clears the current highlights instead of
                // highlighting.
                default:
                    await UnhighlightItems();
                    break;
            } 
          }
        #endregion

        #endregion
    }
}
