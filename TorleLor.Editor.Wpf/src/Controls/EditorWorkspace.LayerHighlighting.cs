/*
 * Highlighting works by picking workspace items from ContentGrid and AnnotationGrid according to a
 * layer's kind, turning them into their DataItemBase payloads and sending them in a
 * HighlightPageItemsMessage through ControlMessenger, then recording the layer in
 * _CurrentlyHighlightedLayer; UnhighlightItems sends an empty list instead. UpdateLayerVisuals
 * sets each item's visibility and opacity from the first layer in Layers that contains it, and
 * hit-testing from the layer passed in. It then decides which connection lines to show by walking
 * the pins of each visible IO container through EditorItemCacheManager and _LineDictionary. Move
 * events on Layers and changes to a layer's IsVisible, Opacity or Elements re-run
 * UpdateLayerVisuals. The remaining methods keep a search grid for pathfinding cached in
 * CurrentSearchGrid, rebuild it on demand, and map PathMode to an algorithm.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.DataStructures;
using SiMon_Common.Extensions;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Pathfinding;
using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TorleLor.Editor.Controls
{
    public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
    {
        #region Functions
        /// <summary>
        /// Highlights only items whose ID is in the layer's Elements list, searching both grids.
        /// List.Contains is a linear scan, so the cost grows with the number of grid children times
        /// the number of layer elements. The body runs synchronously and the awaited completed task
        /// only gives the method its async shape.
        /// </summary>
        private async Task HighlightVariedLayerItems(EditorPageLayer layerToHighlight)
        {
            List<Guid> idsOfElementsToHighlight = layerToHighlight.Elements;
            UIElementCollection contentItems = ContentGrid.Children;
            UIElementCollection annotationItems = AnnotationGrid.Children;

            List<EditorWorkspaceItem> elementsToHighlight = [];

            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;
                Guid editorItemId = editorItem.ID;

                if (!idsOfElementsToHighlight.Contains(editorItemId))
                    continue;

                elementsToHighlight.Add(editorItem);
            }

            foreach (object element in annotationItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;
                Guid editorItemId = editorItem.ID;

                if (!idsOfElementsToHighlight.Contains(editorItemId))
                    continue;

                elementsToHighlight.Add(editorItem);
            }

            // Items whose Data is null, or whose type is not one of the five types
            // GetDataItemBaseList handles, are dropped here, so the message can carry fewer
            // entries than elementsToHighlight.
            List<DataItemBase> dataItemBaseList = GetDataItemBaseList(elementsToHighlight);

            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            // The layer is recorded only after the message has been sent.
            _CurrentlyHighlightedLayer = layerToHighlight;

            await Task.CompletedTask;
        }

        /// <summary>
        /// A default layer highlights every EditorWorkspaceItem in both grids with no ID or type
        /// filter, which matches IsItemOnLayer returning true for any item on a DefaultLayer.
        /// </summary>
        private async Task HighlightDefaultLayerItems(EditorPageLayer layerToHighlight)
        {
            UIElementCollection contentItems = ContentGrid.Children;
            UIElementCollection annotationItems = AnnotationGrid.Children;

            List<EditorWorkspaceItem> elementsToHighlight = [];

            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;
                elementsToHighlight.Add(editorItem);
            }

            foreach (object element in annotationItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;
                elementsToHighlight.Add(editorItem);
            }

            List<DataItemBase> dataItemBaseList = GetDataItemBaseList(elementsToHighlight);

            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            _CurrentlyHighlightedLayer = layerToHighlight;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Only the content grid is scanned, and only MacroItem and ImageMacroItem children are
        /// kept.
        /// </summary>
        private async Task HighlightMacroLayerItems(EditorPageLayer layerToHighlight)
        {
            UIElementCollection contentItems = ContentGrid.Children;

            List<EditorWorkspaceItem> elementsToHighlight = [];

            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;

                if (element is not MacroItem && element is not ImageMacroItem)
                    continue;

                elementsToHighlight.Add(editorItem);
            }

            List<DataItemBase> dataItemBaseList = GetDataItemBaseList(elementsToHighlight);

            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            _CurrentlyHighlightedLayer = layerToHighlight;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Only the content grid is scanned, and only DataKonfigItem children are kept.
        /// </summary>
        private async Task HighlightDatakonfigLayerItems(EditorPageLayer layerToHighlight)
        {
            UIElementCollection contentItems = ContentGrid.Children;

            List<EditorWorkspaceItem> elementsToHighlight = [];

            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;

                if (element is not DataKonfigItem)
                    continue;

                elementsToHighlight.Add(editorItem);
            }

            List<DataItemBase> dataItemBaseList = GetDataItemBaseList(elementsToHighlight);

            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            _CurrentlyHighlightedLayer = layerToHighlight;

            await Task.CompletedTask;
        }

        /// <summary>
        /// Takes every item in the annotation grid without a type filter; GetDataItemBaseList later
        /// drops any whose type it does not handle.
        /// </summary>
        private async Task HighlightAnnotationLayerItems(EditorPageLayer layerToHighlight)
        {
            UIElementCollection annotationItems = AnnotationGrid.Children;

            List<EditorWorkspaceItem> elementsToHighlight = [];

            foreach (object element in annotationItems)
            {
                if (element is not EditorWorkspaceItem editorItem) continue;
                elementsToHighlight.Add(editorItem);
            }

            List<DataItemBase> dataItemBaseList = GetDataItemBaseList(elementsToHighlight);

            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage(dataItemBaseList);
            ControlMessenger.Send(highlightItemsMessage);

            _CurrentlyHighlightedLayer = layerToHighlight;

            await Task.CompletedTask;
        }

        /// <summary>
        /// An empty list tells receivers that nothing is highlighted. _CurrentlyHighlightedItem is
        /// cleared here as well, although none of the highlight methods set it.
        /// </summary>
        private async Task UnhighlightItems()
        {
            HighlightPageItemsMessage highlightItemsMessage = new HighlightPageItemsMessage([]);
            ControlMessenger.Send(highlightItemsMessage);

            _CurrentlyHighlightedLayer = null;
            _CurrentlyHighlightedItem = null;

            await Task.CompletedTask;
        }

        /// <summary>
        /// The type tests run in order and the first match wins, so an item that passes several
        /// tests is handled only by the earliest branch. Each branch reads that type's own Data
        /// property and skips it when null. An item of any other type adds nothing to the result.
        /// </summary>
        private static List<DataItemBase> GetDataItemBaseList(List<EditorWorkspaceItem> elementsToHighlight)
        {
            List<DataItemBase> dataItemBaseList = [];

            foreach (EditorWorkspaceItem element in elementsToHighlight)
            {
                if (element is MacroItem macroItem)
                {
                    if (macroItem.Data == null) continue;
                    dataItemBaseList.Add(macroItem.Data);
                    continue;
                }

                if (element is ImageMacroItem imageMacroItem)
                {
                    if (imageMacroItem.Data == null) continue;
                    dataItemBaseList.Add(imageMacroItem.Data);
                    continue;
                }

                if (element is DataKonfigItem dataKonfigItem)
                {
                    if (dataKonfigItem.Data == null) continue;
                    dataItemBaseList.Add(dataKonfigItem.Data);
                    continue;
                }

                if (element is TextAnnotationItem textAnnotationItem)
                {
                    if (textAnnotationItem.Data == null) continue;
                    dataItemBaseList.Add(textAnnotationItem.Data);
                    continue;
                }

                if (element is ImageAnnotationItem imageAnnotationItem)
                {
                    if (imageAnnotationItem.Data == null) continue;
                    dataItemBaseList.Add(imageAnnotationItem.Data);
                }
            }

            return dataItemBaseList;
        }

        /// <summary>
        /// With no argument this falls back to SelectedPageLayer and does nothing if that is null
        /// too. The layer passed in decides only hit-testing. Visibility and opacity come from
        /// IsItemVisible and GetItemOpacity, which use the first layer in Layers that contains the
        /// item, whatever layer is passed.
        /// </summary>
        public void UpdateLayerVisuals(EditorPageLayer? layer = null)
        {
            if (layer == null)
            {
                if (SelectedPageLayer == null) return;
                layer = SelectedPageLayer;
            }

            UIElementCollection contentItems = ContentGrid.Children;
            UIElementCollection annotationItems = AnnotationGrid.Children;
            UIElementCollection linesItems = LineContainer.Children;

            // Despite its name, elementsOnLayer collects the IDs of every item that ends up
            // visible in either grid. TryToGetLineIds uses it to keep only lines whose far end is
            // visible. elementsNotOnLayer holds the items outside the given layer, whose lines are
            // later drawn without hit-testing.
            List<Guid> elementsOnLayer = [];
            List<EditorWorkspaceItem> elementsNotOnLayer = [];

            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem workspaceItem) continue;
                if (element is not UIElement uiElement) continue;

                // Every content item is reset to Z index 1 on each pass. Annotation items are not
                // touched.
                Panel.SetZIndex(uiElement, 1);

                Guid itemId = workspaceItem.ID;

                if (IsItemVisible(workspaceItem))
                {
                    workspaceItem.Visibility = Visibility.Visible;
                    // Opacity is updated only for visible items. A collapsed item keeps the
                    // opacity it had before.
                    workspaceItem.Opacity = GetItemOpacity(workspaceItem);
                    elementsOnLayer.Add(itemId);
                }
                else workspaceItem.Visibility = Visibility.Collapsed;

                if (IsItemOnLayer(workspaceItem, layer))
                    workspaceItem.IsHitTestVisible = true;
                else
                {
                    elementsNotOnLayer.Add(workspaceItem);
                    workspaceItem.IsHitTestVisible = false;
                }
            }

            foreach (object element in annotationItems)
            {
                if (element is not EditorWorkspaceItem workspaceItem) continue;
                Guid itemId = workspaceItem.ID;

                if (IsItemVisible(workspaceItem))
                {
                    workspaceItem.Opacity = GetItemOpacity(workspaceItem);
                    workspaceItem.Visibility = Visibility.Visible;
                    elementsOnLayer.Add(itemId);
                }
                else workspaceItem.Visibility = Visibility.Collapsed;

                if (IsItemOnLayer(workspaceItem, layer))
                    workspaceItem.IsHitTestVisible = true;
                else
                {
                    elementsNotOnLayer.Add(workspaceItem);
                    workspaceItem.IsHitTestVisible = false;
                }
            }

            // All line children are collapsed first. Only lines collected below are shown again,
            // so a line not reached from any visible content item stays hidden.
            foreach (object element in linesItems)
            {
                if (element is not UIElement workspaceItem) continue;
                workspaceItem.Visibility = Visibility.Collapsed;
            }

            List<Guid> idsToSetVisible = [];
            List<Guid> idsToSetHitTestVisible = [];

            // This second pass covers the content grid only. It skips collapsed items, which
            // leaves their lines hidden, and skips items that are not IIOElementContainer.
            foreach (object element in contentItems)
            {
                if (element is not EditorWorkspaceItem workspaceItem) continue;
                if (workspaceItem.Visibility == Visibility.Collapsed)
                    continue;

                if (element is not IIOElementContainer ioControl)
                    continue;

                // When the item is outside the given layer, its lines go into the hit-test list,
                // so they are drawn but cannot be clicked.
                bool isItemOnHigherLayer = elementsNotOnLayer.Contains(workspaceItem);
                List<IIOElement> outputs = ioControl.GetOutputs();
                List<IIOElement> inputs = ioControl.GetInputs();

                foreach (IIOElement output in outputs)
                {
                    // A null result means the pin is not an IOElement, has no connection, or has
                    // no connected parents. An empty list means no connected parent is visible.
                    List<Guid> lineIDs = TryToGetLineIds(output, elementsOnLayer);
                    if (lineIDs == null || lineIDs.Count <= 0) continue;
                    foreach (Guid lineId in lineIDs)
                    {
                        if (lineId == Guid.Empty) continue;
                        if (isItemOnHigherLayer)
                        {
                            if (!idsToSetHitTestVisible.Contains(lineId))
                                idsToSetHitTestVisible.Add(lineId);
                        }
                        else
                        {
                            if (!idsToSetVisible.Contains(lineId))
                                idsToSetVisible.Add(lineId);
                        }
                    }
                }

                // Inputs are handled exactly like outputs. The Contains checks keep a line that is
                // reached from both of its ends to a single entry in each list.
                foreach (IIOElement input in inputs)
                {
                    List<Guid> lineIDs = TryToGetLineIds(input, elementsOnLayer);
                    if (lineIDs == null || lineIDs.Count <= 0) continue;
                    foreach (Guid lineId in lineIDs)
                    {
                        if (lineId == Guid.Empty) continue;
                        if (isItemOnHigherLayer)
                        {
                            if (!idsToSetHitTestVisible.Contains(lineId))
                                idsToSetHitTestVisible.Add(lineId);
                        }
                        else
                        {
                            if (!idsToSetVisible.Contains(lineId))
                                idsToSetVisible.Add(lineId);
                        }
                    }
                }
            }

            // The hit-test list takes precedence over the visible list. For example, take a line
            // between A, which is on the layer, and B, which is not. A's pass puts the line in
            // idsToSetVisible and B's pass puts it in idsToSetHitTestVisible. After this loop it
            // remains only in the latter, so it is drawn but not clickable.
            foreach (Guid lineId in idsToSetHitTestVisible)
            {
                idsToSetVisible.Remove(lineId);
            }

            // Only StraightSegmentedEditorLine children are updated here. Any other kind of child
            // in LineContainer stays collapsed from the earlier loop.
            foreach (object element in linesItems)
            {
                if (element is not StraightSegmentedEditorLine line) continue;
                Guid itemId = line.ID;

                if (idsToSetVisible.Contains(itemId))
                {
                    line.Visibility = Visibility.Visible;
                    line.IsHitTestVisible = true;
                    continue;
                }

                if (!idsToSetHitTestVisible.Contains(itemId))
                    continue;

                line.Visibility = Visibility.Visible;
                line.IsHitTestVisible = false;
            }
        }

        /// <summary>
        /// Copies the item's DisplayName into the matching WorkspaceItemInfo of the selected layer
        /// only. Nothing happens when no layer is selected or that layer has no info with the
        /// item's ID.
        /// </summary>
        public void UpdateWorkspaceItemInfoName(IMacroEditorItem item)
        {
            if (SelectedPageLayer == null) return;

            IMacroEditorItem macroItem = item;
            string name = macroItem.DisplayName;

            Guid itemId = item.ID;
            WorkspaceItemInfo? itemInfo = SelectedPageLayer.ElementInfos.FirstOrDefault(x => x.ItemId == itemId);
            if (itemInfo == null) return;
            itemInfo.ItemName = name;
        }

        /// <summary>
        /// The fallback layer is created invisible, so an item that belongs to no layer counts as
        /// hidden. The first layer in Layers order that contains the item decides the result.
        /// Because a DefaultLayer contains every item, a default layer placed before a more
        /// specific layer decides for all items. An opacity that IsZero reports as zero hides the
        /// item even on a visible layer.
        /// </summary>
        private bool IsItemVisible(EditorWorkspaceItem workspaceItem)
        {
            EditorPageLayer tempLayer = new(Guid.Empty, string.Empty, WorkspaceLayerType.CustomVariedLayer)
            {
                IsVisible = false
            };

            foreach (EditorPageLayer layer in Layers)
            {
                bool isItemOnLayer = IsItemOnLayer(workspaceItem, layer);
                if (!isItemOnLayer) continue;
                tempLayer = layer;
                break;
            }

            bool isVisible = tempLayer.IsVisible;
            double opacity = tempLayer.Opacity;
            return isVisible && !opacity.IsZero();
        }

        /// <summary>
        /// Uses the same first-containing-layer lookup as IsItemVisible. UpdateLayerVisuals calls
        /// this only for visible items, and these always have a containing layer, because the
        /// fallback layer is invisible.
        /// </summary>
        private double GetItemOpacity(EditorWorkspaceItem workspaceItem)
        {
            EditorPageLayer tempLayer = new(Guid.Empty, string.Empty, WorkspaceLayerType.CustomVariedLayer)
            {
                IsVisible = false
            };

            foreach (EditorPageLayer layer in Layers)
            {
                bool isItemOnLayer = IsItemOnLayer(workspaceItem, layer);
                if (!isItemOnLayer) continue;
                tempLayer = layer;
                break;
            }

            double opacity = tempLayer.Opacity;
            return opacity;
        }

        /// <summary>
        /// Only a CustomVariedLayer looks at its Elements list; the built-in layer types match by
        /// item type alone. For example, a TextAnnotationItem is on every AnnotationLayer and every
        /// DefaultLayer, whatever their Elements hold.
        /// </summary>
        private static bool IsItemOnLayer(EditorWorkspaceItem item, EditorPageLayer layer)
        {
            Guid itemId = item.ID;
            WorkspaceLayerType layerType = layer.LayerType;
            List<Guid> elementsOfThisLayer = layer.Elements;

            return layerType switch
            {
                WorkspaceLayerType.DefaultLayer => true,

                WorkspaceLayerType.AnnotationLayer => item is TextAnnotationItem or ImageAnnotationItem,

                WorkspaceLayerType.DatakonfigLayer => item is DataKonfigItem,

                WorkspaceLayerType.MacroItemLayer => item is MissingMacroItem or ImageMacroItem || item is MacroItem,

                WorkspaceLayerType.CustomVariedLayer => elementsOfThisLayer.Contains(itemId),

                _ => false        // Optional: Behandle unbekannte Enum-Werte
            };
        }

        /// <summary>
        /// Despite the parameter name, this is called for both inputs and outputs. It asks
        /// EditorItemCacheManager for the parent IDs of the elements connected to the pin and keeps
        /// only parents whose ID is in elements, which are the visible items. For each kept parent
        /// it looks up the connecting line in _LineDictionary from the pin's side.
        /// </summary>
        private List<Guid>? TryToGetLineIds(IIOElement input, List<Guid> elements)
        {
            if (input is not IOElement ioElement) return null;
            bool hasConnection = EditorItemCacheManager.HasConnection(ioElement);
            if (!hasConnection) return null;
            List<Guid>? parentIdList = EditorItemCacheManager.GetParentIDsOfConnectedElement(ioElement);
            if (parentIdList == null || parentIdList.Count <= 0) return null;

            List<Guid> lineIds = [];

            foreach (Guid parentId in parentIdList)
            {
                if (!elements.Contains(parentId))
                    continue;

                Guid ioConnectionId = input.ID;

                // For an input pin the parent owns the output end of the connection, and for an
                // output pin the parent owns the input end. Any other IOElementType adds nothing.
                switch (input.IOElementType)
                {
                    case IOElementType.Input:

                        EditorLine? outputLine = GetLineFromOutputParent(ioConnectionId, parentId);
                        // Inside this switch, continue moves the enclosing foreach on to the next
                        // parent.
                        if (outputLine == null) continue;

                        Guid lineId = outputLine.ID;
                        lineIds.Add(lineId);
                        break;

                    case IOElementType.Output:

                        EditorLine? inputLine = GetLineFromInputParent(ioConnectionId, parentId);
                        if (inputLine == null) continue;

                        Guid lineId2 = inputLine.ID;
                        lineIds.Add(lineId2);
                        break;
                }
            }

            return lineIds;
        }

        /// <summary>
        /// Scans _LineDictionary, a sequence of tuples, for the first connection whose output
        /// belongs to parentId and whose input is the given pin. Only the first match is returned,
        /// so if several connections join the same pin and parent, only one line comes back.
        /// </summary>
        private EditorLine? GetLineFromOutputParent(Guid ioConnectionId, Guid parentId)
        {
            Tuple<IOConnection, EditorLine>? dicEntry = _LineDictionary.FirstOrDefault(x =>
                x.Item1.Output.IOParent != null && x.Item1.Output.IOParent.ID == parentId &&
                x.Item1.Input.ID == ioConnectionId);

            if (dicEntry == null) return null;
            EditorLine line = dicEntry.Item2;
            return line;
        }

        /// <summary>
        /// Mirror of GetLineFromOutputParent: matches a connection whose input belongs to parentId
        /// and whose output is the given pin.
        /// </summary>
        private EditorLine? GetLineFromInputParent(Guid ioConnectionId, Guid parentId)
        {
            Tuple<IOConnection, EditorLine>? dicEntry = _LineDictionary.FirstOrDefault(x =>
                x.Item1.Input.IOParent != null && x.Item1.Input.IOParent.ID == parentId &&
                x.Item1.Output.ID == ioConnectionId);

            if (dicEntry == null) return null;
            EditorLine line = dicEntry.Item2;
            return line;
        }

        /// <summary>
        /// Add selects whatever layer is last in Layers, which is the new layer when it was
        /// appended. Move renumbers each layer's Index to its position and refreshes the visuals,
        /// since layer order decides which layer governs each item's visibility and opacity. Remove
        /// and Reset do nothing here.
        /// </summary>
        private void Layers_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    SelectedPageLayer = Layers[^1];
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    for (int i = 0; i < Layers.Count; i++)
                    {
                        Layers[i].Index = i;
                    }

                    UpdateLayerVisuals();
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        /// <summary>
        /// Only these three properties trigger a refresh; any other property name is ignored.
        /// </summary>
        private void NewLayer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(EditorPageLayer.IsVisible):
                case nameof(EditorPageLayer.Opacity):
                case nameof(EditorPageLayer.Elements):
                    UpdateLayerVisuals();
                    break;
            }
        }

        /// <summary>
        /// Sets IsActiveLayer to true for layers equal to activeLayer under == and to false for all
        /// the others. If activeLayer is not in Layers, every layer ends up inactive. A null or
        /// empty Layers returns at once.
        /// </summary>
        private void SetActiveLayer(EditorPageLayer activeLayer)
        {
            if (Layers == null || !(Layers.Count > 0)) return;

            foreach (EditorPageLayer layer in Layers)
            {
                layer.IsActiveLayer = layer == activeLayer;
            }
        }

        private void UpdatePathFindingRaster_Button_Click(object sender, RoutedEventArgs e) => UpdatePathFindingRaster();
        private void RemovePathFindingRaster_Button_Click(object sender, RoutedEventArgs e) => RemovePathFindingRaster();

        /// <summary>
        /// Forces a rebuild of the search grid, draws its raster, and then marks the raster as
        /// shown.
        /// </summary>
        private void UpdatePathFindingRaster()
        {
            GetSearchGrid(true, true);
            ShowPathFindingRaster = true;
        }

        /// <summary>
        /// Does nothing while pathfinding is inactive. The raster is redrawn only if it is
        /// currently shown, and without forceUpdate a cached grid is kept.
        /// </summary>
        public void UpdateSearchGridIfNecessary(bool forceUpdate = false)
        {
            if (!IsPathFindingActive()) return;

            GetSearchGrid(forceUpdate, ShowPathFindingRaster);
        }

        /// <summary>
        /// Returns the cached CurrentSearchGrid unless none exists or update is true; otherwise it
        /// rebuilds the grid from ContentGrid. The raster is drawn only when a rebuild happens, so
        /// drawRaster has no effect when the cached grid is returned.
        /// </summary>
        public SearchGrid GetSearchGrid(bool update = false, bool drawRaster = false)
        {
            SearchGrid? searchGrid = CurrentSearchGrid;
            if (searchGrid != null && !update) return searchGrid;
            CurrentSearchGrid = _SearchGridBuilder.BuildSearchGrid(ContentGrid);
            if (drawRaster) ReplacePathFindingRaster(CurrentSearchGrid);
            return CurrentSearchGrid;
        }

        /// <summary>
        /// Any PathMode other than Tangential, including unknown values, maps to AStar8D.
        /// </summary>
        private PathFindingAlgorithm GetCurrentPathfindingAlgorithm()
        {
            return PathMode switch
            {
                PathMode.Orthogonal => PathFindingAlgorithm.AStar8D,
                PathMode.Tangential => PathFindingAlgorithm.AStarWithPenalty,
                _ => PathFindingAlgorithm.AStar8D,
            };
        }
        #endregion
    }
}
