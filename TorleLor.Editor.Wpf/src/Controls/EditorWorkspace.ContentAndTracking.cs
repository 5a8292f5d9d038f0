/*
 * Builds the workspace's layer list from the editor cache, moves the eraser with the mouse and
 * records what it erased, resizes the content grid around its items, applies saved settings, and
 * reports changes to the history and the activity feed. Layer setup matches each cached layer's
 * element IDs against the children of ContentGrid and AnnotationGrid, adds the built-in layer
 * types that are absent, and only then starts listening for collection changes. Content expansion
 * first shifts items out of negative coordinates, then sizes the grid by the current dimension
 * mode. Each Track method records in History when one is set and then sends a matching activity
 * message.
 */
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using SiMon_Common.Extensions;
using SiMon_Common.Messages;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using TorleLor.Shared.Enums;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace TorleLor.Editor.Controls;

/// <summary>
/// Interaction logic for EditorWorkspace.xaml
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{

    #region Layer Management

    /// <summary>
    /// Loads the cached layers in ascending Index order, fills each layer's ElementInfos from the
    /// grid children whose ID appears in that layer's Elements, selects the first layer and writes
    /// the resulting list back to the cache.
    /// </summary>
    private void SetupLayers()
    {
        if (Layers == null)
            Layers = [];

        List<EditorPageLayer> layers = EditorCache.Layers;
        IOrderedEnumerable<EditorPageLayer> orderedLayers = layers.OrderBy(x => x.Index);

        foreach (EditorPageLayer layer in orderedLayers)
        {
            // Children whose ID is in no cached layer are skipped here and get no ElementInfo in
            // any layer.
            List<Guid> elementsForLayer = layer.Elements;
            UIElementCollection children = ContentGrid.Children;
            UIElementCollection annotationChildren = AnnotationGrid.Children;
            foreach (object? item in children)
            {
                if (item is not EditorWorkspaceItem workspaceItem)
                    continue;

                Guid id = workspaceItem.ID;
                if (!elementsForLayer.Contains(id))
                    continue;

                WorkspaceItemInfo entityInfo = new()
                {
                    ItemId = workspaceItem.ID,
                    ItemType = GetWorkspaceItemType(workspaceItem),
                    ItemName = workspaceItem.GetDisplayName() ?? workspaceItem.Name
                };
                // ElementInfos is appended to, not replaced, so a layer whose ElementInfos already
                // holds entries keeps them alongside the new ones.
                layer.ElementInfos.Add(entityInfo);
            }

            foreach (object? annotationItem in annotationChildren)
            {
                if (annotationItem is not EditorWorkspaceItem annotation)
                    continue;

                Guid id = annotation.ID;
                if (!elementsForLayer.Contains(id))
                    continue;

                WorkspaceItemInfo entityInfo = new()
                {
                    ItemId = annotation.ID,
                    ItemType = GetWorkspaceItemType(annotation),
                    ItemName = annotation.GetDisplayName() ?? annotation.Name ?? "annotation"
                };
                layer.ElementInfos.Add(entityInfo);
            }

            Layers.Add(layer);
            // Every layer gets the same PropertyChanged handler, whether it came from the cache or
            // from EnsureDefaultLayersExists.
            layer.PropertyChanged += NewLayer_PropertyChanged;
        }

        EnsureDefaultLayersExists();

        // Subscribing only after the loop and the default-layer step means none of those Add calls
        // reach Layers_CollectionChanged.
        Layers.CollectionChanged += Layers_CollectionChanged;

        // Layers holds at least the four built-in layers at this point, so FirstOrDefault is not
        // null here unless EnsureDefaultLayersExists leaves it empty.
        EditorPageLayer? newLayer = Layers.FirstOrDefault();
        if (newLayer == null)
            return;

        SelectedPageLayer = newLayer;
        SetActiveLayer(newLayer);

        // Stores a new list, so later Adds to Layers are not reflected in EditorCache.Layers by
        // this assignment alone.
        EditorCache.Layers = Layers.ToList();
    }

    /// <summary>
    /// Adds one layer for each of the four built-in layer types that no existing layer has, checked
    /// and appended in a fixed order: Default, Datakonfigs, Annotations, Models.
    /// </summary>
    private void EnsureDefaultLayersExists()
    {
        if (Layers.FirstOrDefault(x => x.LayerType == WorkspaceLayerType.DefaultLayer) == null)
        {
            EditorPageLayer defaultLayer = new(Guid.NewGuid(), "Default", WorkspaceLayerType.DefaultLayer)
            {
                Elements = [],
                IsVisible = true,
                Opacity = 1,
                Index = Layers.Count
            };
            defaultLayer.PropertyChanged += NewLayer_PropertyChanged;
            Layers.Add(defaultLayer);
        }

        if (Layers.FirstOrDefault(x => x.LayerType == WorkspaceLayerType.DatakonfigLayer) == null)
        {
            EditorPageLayer defaultLayer = new EditorPageLayer(Guid.NewGuid(), "Datakonfigs", WorkspaceLayerType.DatakonfigLayer)
            {
                Elements = [],
                IsVisible = true,
                Opacity = 1,
                Index = Layers.Count
            };
            defaultLayer.PropertyChanged += NewLayer_PropertyChanged;
            Layers.Add(defaultLayer);
        }

        if (Layers.FirstOrDefault(x => x.LayerType == WorkspaceLayerType.AnnotationLayer) == null)
        {
            EditorPageLayer defaultLayer = new EditorPageLayer(Guid.NewGuid(), "Annotations", WorkspaceLayerType.AnnotationLayer)
            {
                Elements = [],
                IsVisible = true,
                Opacity = 1,
                Index = Layers.Count
            };
            defaultLayer.PropertyChanged += NewLayer_PropertyChanged;
            Layers.Add(defaultLayer);
        }

        if (Layers.FirstOrDefault(x => x.LayerType == WorkspaceLayerType.MacroItemLayer) == null)
        {
            EditorPageLayer defaultLayer = new EditorPageLayer(Guid.NewGuid(), "Models", WorkspaceLayerType.MacroItemLayer)
            {
                Elements = [],
                IsVisible = true,
                Opacity = 1,
                Index = Layers.Count
            };
            defaultLayer.PropertyChanged += NewLayer_PropertyChanged;
            Layers.Add(defaultLayer);
        }
    }

    #endregion

    #region Mouse and Keyboard Actions

    /// <summary>
    /// The flag prevents a second MouseMove subscription; without a parent grid nothing is attached
    /// and the flag stays false, so a later call can still succeed.
    /// </summary>
    private void EnableEraserMouseFollower()
    {
        if (_MouseFollowerIsEnabled)
            return;

        if (_ContentGridParent == null)
            return;

        _ContentGridParent.MouseMove += EraserMouseFollower;
        _MouseFollowerIsEnabled = true;
        TraceMessage("Eraser will now follow the mouse", MessagePriority.Low);
    }

    /// <summary>
    /// Mirrors the enable step, so the handler is detached once at most and only if it was
    /// attached.
    /// </summary>
    private void DisableEraserMouseFollower()
    {
        if (!_MouseFollowerIsEnabled)
            return;

        if (_ContentGridParent == null)
            return;

        _ContentGridParent.MouseMove -= EraserMouseFollower;
        _MouseFollowerIsEnabled = false;
        TraceMessage("Eraser will now stop following the mouse", MessagePriority.Low);
    }

    private void EraserMouseFollower(object sender, MouseEventArgs e)
    {
        // Positions the eraser by its top-left margin 15 units up and left of the pointer; a
        // pointer at (100, 40) in ContentGrid gives a margin of (85, 25).
        const double offset = 15;
        Point point = e.GetPosition(ContentGrid);
        double x = point.X - offset;
        double y = point.Y - offset;
        _Eraser.Margin = new Thickness(x, y, 0, 0);
    }

    private void SetEraserActive()
    {
        EraserFillBrush = _ActiveEraserFillBrush;
    }

    private void SetEraserInactive()
    {
        // Copies both pending collections before clearing them so the whole erase gesture is
        // tracked as one history entry.
        List<IIOConnection> removedLines = _ErasedLines.ToList();
        List<RemovedItemsAggregate> removedEntities = _ErasedElements.ToList();

        _ErasedLines.Clear();
        _ErasedElements.Clear();

        // Counts lines plus every aggregate's TotalItems; 2 lines with aggregates of 3 and 1 items
        // gives 6, while 0 skips tracking entirely.
        int numRemovedItems = removedLines.Count + removedEntities.Sum(x => x.TotalItems);
        if (numRemovedItems > 0)
            TrackErasing(removedEntities, removedLines);

        EraserFillBrush = Brushes.Transparent;
    }

    #endregion

    #region Content Expansion

    /// <summary>
    /// This method shifts all items into the visible area and expands the content grid
    /// based on the workspace dimension mode: dynamically to a rectangle that encapsulates
    /// all items, to a multiple of DIN A4 pages, or to the manually set workspace dimensions.
    /// Dynamic sizes never fall below certain default values.
    /// </summary>
    public void ExpandContent()
    {
        // Only EditorWorkspaceItem children of ContentGrid are measured and moved, so items in
        // AnnotationGrid are not repositioned here.
        List<EditorWorkspaceItem> realEntities = ContentGrid.Children.OfType<EditorWorkspaceItem>().ToList();
        (Rect contentRect, double xOffset, double yOffset) = GetRectangleContainingItems(realEntities);

        ExpandContent(realEntities, contentRect, xOffset, yOffset);
    }

    /// <summary>
    /// Shifts every item by the absolute offsets, keeps the item cache, the selection dictionary
    /// and the selection border in step with the move, then sizes the grid for the current
    /// WorkspaceDimensionMode.
    /// </summary>
    public void ExpandContent(List<EditorWorkspaceItem> items, Rect contentRect, double xOffset, double yOffset)
    {
        // The offsets from GetRectangleContainingItems are zero or negative, so Abs turns them
        // into a positive shift; an item at left -40 yields xOffset -40, moving it to 0 and one at
        // 100 to 140.
        xOffset = Math.Abs(xOffset);
        yOffset = Math.Abs(yOffset);
        // The bounding rectangle is moved by the same amount so the sizing below sees the shifted
        // positions.
        contentRect.Offset(xOffset, yOffset);

        foreach (EditorWorkspaceItem item in items)
        {
            Point newPosition = new(item.Margin.Left + xOffset, item.Margin.Top + yOffset);
            item.Margin = new Thickness(newPosition.X, newPosition.Y, 0, 0);
            EditorItemCacheManager.UpdateItemPosition(item, newPosition);

            // Only existing keys are updated, so the stored position of a selected item tracks its
            // new margin.
            if (_CurrentlySelectedItems.ContainsKey(item))
                _CurrentlySelectedItems[item] = newPosition;
        }

        UpdateSelectionBorderPositionRelative(xOffset, yOffset);

        // A mode other than these three leaves ContentWidth and ContentHeight unchanged.
        switch (WorkspaceDimensionMode)
        {
            case WorkspaceDimensionMode.Dynamic:
                ExpandContentDynamically(contentRect);
                break;
            case WorkspaceDimensionMode.DynamicDinA4:
                ExpandContentDynamicallyDinA4(contentRect);
                break;
            case WorkspaceDimensionMode.Fixed:
                ExpandContentToManualValues();
                break;
        }
    }

    private void ExpandContentDynamically(Rect contentRect)
    {
        double contentWidth;
        double contentHeight;

        // Width is measured from the grid origin to the rectangle's right edge; X 140 with width
        // 300 gives 440, which is then raised to the minimum and capped at 25,000.
        double potentialContentWidth = contentRect.Width + contentRect.X;
        double potentialContentHeight = contentRect.Height + contentRect.Y;

        contentWidth = Math.Max(potentialContentWidth, _MinWorkspaceWidth);
        contentHeight = Math.Max(potentialContentHeight, _MinWorkspaceHeight);

        // limit size of workspace
        contentWidth = Math.Min(contentWidth, 25_000.0);
        contentHeight = Math.Min(contentHeight, 25_000.0);

        ContentWidth = contentWidth;
        ContentHeight = contentHeight;
    }

    private void ExpandContentDynamicallyDinA4(Rect contentRect)
    {
        double contentWidth;
        double contentHeight;

        double potentialContentWidth = contentRect.Width + contentRect.X;
        double potentialContentHeight = contentRect.Height + contentRect.Y;

        // Rounds up to whole pages; content 1.5 page widths wide becomes 2 columns, and empty
        // content gives 0 columns and so falls back to the minimum size.
        double approximatedNumberofColumns = Math.Ceiling(potentialContentWidth / _DinA4Width);
        double approximatedNumberofRows = Math.Ceiling(potentialContentHeight / _DinA4Height);

        double realContentWidth = approximatedNumberofColumns * _DinA4Width;
        double realContentHeight = approximatedNumberofRows * _DinA4Height;

        contentWidth = Math.Max(realContentWidth, _MinWorkspaceWidth);
        contentHeight = Math.Max(realContentHeight, _MinWorkspaceHeight);

        // limit size of workspace
        contentWidth = Math.Min(contentWidth, 25_000.0);
        // The 25,000 cap is applied after the page rounding, so the result may be less than a
        // whole number of pages.
        contentHeight = Math.Min(contentHeight, 25_000.0);

        ContentWidth = contentWidth;
        ContentHeight = contentHeight;
    }

    /// <summary>
    /// Fixed mode takes the configured dimensions as they are, with neither the minimum nor the
    /// 25,000 cap applied.
    /// </summary>
    private void ExpandContentToManualValues()
    {
        ContentWidth = WorkspaceWidth;
        ContentHeight = WorkspaceHeight;
    }

    /// <summary>
    /// This returns a rectangle that encapsulates all items in the workspace. The width of this
    /// rectangles indicates how wide the content grid can be at least. The height of this
    /// rectangle indicates how hight the content grid can be at least.
    /// </summary>
    private static (Rect, double, double) GetRectangleContainingItems(List<EditorWorkspaceItem> items)
    {
        double xOffset = 0;
        double yOffset = 0;

        Rect? collectiveRect = null;

        foreach (EditorWorkspaceItem item in items)
        {
            double left = item.Margin.Left;
            double top = item.Margin.Top;
            double width = item.ActualWidth;
            double height = item.ActualHeight;

            if (left < xOffset) xOffset = left;
            if (top < yOffset) yOffset = top;

            if (collectiveRect == null)
            {
                collectiveRect = new Rect(left, top, width, height);
                continue;
            }

            Rect wh = collectiveRect.Value;
            collectiveRect = Rect.Union(wh, new Rect(left, top, width, height));
        }

        Rect rect = collectiveRect ?? new Rect(0, 0, 0, 0);

        return (rect, xOffset, yOffset);
    }

    #endregion

    #region Settings

    /// <summary>
    /// Switching the flag to false before setting the message means that even a toast already
    /// showing goes through false before it becomes true again.
    /// </summary>
    private void ShowToast(string message)
    {
        IsToastVisible = false;
        ToastMessage = message;
        IsToastVisible = true;
    }

    /// <summary>
    /// A null Settings object is ignored, so no settings are applied and no toast is shown.
    /// </summary>
    private async void SettingsFlyout_SettingsSaved(object sender, SaveCurrentSettingsEventArgs e)
    {
        WorkspaceSettings? settings = e.Settings;
        if (settings == null)
            return;

        ApplySettings(settings);
        ShowToast("Settings have been saved");

        await Task.CompletedTask;
    }

    /// <summary>
    /// ExpandContent runs last so the grid is resized with the newly applied dimension mode, width
    /// and height.
    /// </summary>
    private void ApplySettings(WorkspaceSettings settings)
    {
        WorkspaceDimensionMode = settings.DimensionMode;
        WorkspaceHeight = settings.DimensionHeight;
        WorkspaceWidth = settings.DimensionWidth;
        EnableSnapping = settings.EnableSnapping;
        UseSmartLines = settings.UseSmartLines;
        PathMode = settings.PathMode;

        bool toolTipSetting = settings.AlwaysDisplayToolTipForLongDataKonfigSNames;
        // The tooltip toggle runs only when the value differs from the current one, so repeating
        // the same setting does nothing further.
        bool toolTipSettingHasChanged = toolTipSetting != AlwaysDisplayToolTipForLongDataKonfigSNames;
        if (toolTipSettingHasChanged)
        {
            AlwaysDisplayToolTipForLongDataKonfigSNames = toolTipSetting;
            TogglePermanentToolTips(toolTipSetting);
        }

        ExpandContent();
    }

    private void TogglePermanentToolTips(bool toggleValue)
    {
    }

    #endregion

    #region Tooling

    /// <summary>
    /// Every message goes to the activity feed; it is also written to Trace only while
    /// ShowDebugMenus is true.
    /// </summary>
    private void TraceMessage(string message, MessagePriority priority = MessagePriority.Normal)
    {
        SendActivity(message, priority, false);

        if (!ShowDebugMenus)
            return;

        Trace.TraceInformation(message);
    }

    /// <summary>
    /// The busy properties are set before the IsBusy handlers are awaited, so bindings reflect the
    /// new state even when no handler is attached.
    /// </summary>
    private async Task ShowBusy(bool showBusy, string message = "")
    {
        IsCurrentlyBusy = showBusy;
        CurrentlyBusyMessage = message;

        if (IsBusy != null)
            await IsBusy.Invoke(this, new BusyMessage(showBusy, message));

        await Task.CompletedTask;
    }

    /// <summary>
    /// Cleans up the workspace, resets all manipulated variables to be ready for a new workspace.
    /// </summary>
    public void CleanUp()
    {
        _LineDictionary.Clear();
        _EditorItemLines.Clear();
        _CurrentlySelectedItems.Clear();
        _CurrentlyHighlightedIOElements.Clear();
        _CurrentSearchResults.Clear();
    }

    #endregion

    #region History Tracking

    /// <summary>
    /// Only macro, data-konfig and text annotation items are recorded; any other item type is
    /// neither tracked nor reported. The first matching case wins for an item that implements more
    /// than one of these interfaces.
    /// </summary>
    private void TrackAddedItem(EditorWorkspaceItem workspaceItem)
    {
        switch (workspaceItem)
        {
            case IMacroEditorItem newMacro:
                // With no History set, the change is not recorded but the success message is still
                // sent.
                History?.TrackAddedItem(newMacro);
                SendAddingSuccessActivity(newMacro);
                break;
            case IDataKonfigEditorItem newVariable:
                History?.TrackAddedItem(newVariable);
                SendAddingSuccessActivity(newVariable);
                break;
            case ITextAnnotationEditorItem newTextAnnotation:
                History?.TrackAddedItem(newTextAnnotation);
                // The text annotation is reported through the IAnnotationEditorItem overload,
                // which shows its annotation type rather than a display name.
                SendAddingSuccessActivity(newTextAnnotation);
                break;
        }
    }

    private void TrackAddedConnection(IIOConnection connection)
    {
        History?.TrackAddedConnection(connection);
        SendConnectionAddedActivity(connection);
    }

    private void TrackAddedItems(AddedItemsAggregate addedItems, AddMultipleItemsOriginAction originAction)
    {
        History?.TrackAddedItems(addedItems, originAction);
        SendMultipleItemsAddedActivity(addedItems, originAction);
    }

    private void SendAddingSuccessActivity(IMacroEditorItem item)
    {
        SendSuccessActivity($"Added function to workspace: " + item.DisplayName);
    }

    private void SendAddingSuccessActivity(IDataKonfigEditorItem item)
    {
        SendSuccessActivity($"Added variable to workspace: " + item.DisplayName);
    }

    private void SendAddingSuccessActivity(IAnnotationEditorItem item)
    {
        SendSuccessActivity($"Added annotation to workspace (type: {item.AnnotationType})");
    }

    private void SendConnectionAddedActivity(IIOConnection connection)
    {
        string itemsAsString = GetConnectionActivityText(connection, ConnectionAction.Added);
        SendActivity(itemsAsString, MessagePriority.Important, false, WorkspaceActivityType.ConnectionAdded);
    }

    private void SendMultipleItemsAddedActivity(AddedItemsAggregate itemsAggregate, AddMultipleItemsOriginAction originAction)
    {
        string originActionAsString = originAction.GetDescription();
        SendActivity($"Added {itemsAggregate.TotalItems} items by: {originActionAsString}", MessagePriority.Important, false, WorkspaceActivityType.MultipleAdded);
    }

    /// <summary>
    /// Lines removed together with a macro or data-konfig item are passed to History with it; the
    /// text annotation case records the item without them.
    /// </summary>
    private void TrackRemovedItem(EditorWorkspaceItem workspaceItem, List<IIOConnection>? removedLines = null)
    {
        switch (workspaceItem)
        {
            case IMacroEditorItem newMacro:
                History?.TrackRemovedItem(newMacro, removedLines);
                SendRemovingSuccessActivity(newMacro);
                break;
            case IDataKonfigEditorItem newVariable:
                History?.TrackRemovedItem(newVariable, removedLines);
                SendRemovingSuccessActivity(newVariable);
                break;
            case ITextAnnotationEditorItem newTextAnnotation:
                History?.TrackRemovedItem(newTextAnnotation);
                SendRemovingSuccessActivity(newTextAnnotation);
                break;
        }
    }

    private void TrackRemovedConnection(IIOConnection connection)
    {
        History?.TrackRemovedConnection(connection);
        SendConnectionRemovedActivity(connection);
    }

    private void TrackRemovedConnections(IEnumerable<IIOConnection> connections)
    {
        History?.TrackRemovedConnections(connections);
        SendConnectionRemovedActivity(connections);
    }

    private void TrackRemovedItems(RemovedItemsAggregate removedItems, RemoveMultipleItemsOriginAction origin)
    {
        History?.TrackRemovedItems(removedItems, origin);
        SendMultipleItemsRemovedActivity(removedItems);
    }

    /// <summary>
    /// Erased items and their connections go to History in one call, matching the single snapshot
    /// taken in SetEraserInactive.
    /// </summary>
    private void TrackErasing(List<RemovedItemsAggregate> removedItems, List<IIOConnection> removedConnections)
    {
        History?.TrackErasedItems(removedItems, removedConnections);
        SendMultipleItemsRemovedActivity(removedItems, removedConnections);
    }

    private void SendRemovingSuccessActivity(IMacroEditorItem item)
    {
        SendSuccessActivity($"Removed function from workspace: " + item.DisplayName);
    }

    private void SendRemovingSuccessActivity(IDataKonfigEditorItem item)
    {
        SendSuccessActivity($"Removed variable from workspace: " + item.DisplayName);
    }

    private void SendRemovingSuccessActivity(IAnnotationEditorItem item)
    {
        SendSuccessActivity($"Removed annotation from workspace (type: {item.AnnotationType})");
    }

    private void SendConnectionRemovedActivity(IIOConnection connection)
    {
        string itemsAsString = GetConnectionActivityText(connection, ConnectionAction.Removed);
        SendActivity(itemsAsString, MessagePriority.Important, false, WorkspaceActivityType.ConnectionRemoved);
    }

    private void SendConnectionRemovedActivity(IEnumerable<IIOConnection> connections)
    {
        // Count() walks the sequence, so a deferred sequence is evaluated again here after History
        // has used it.
        SendActivity($"Removed {connections.Count()} connections", MessagePriority.Important, false, WorkspaceActivityType.ConnectionsRemoved);
    }

    private void SendMultipleItemsRemovedActivity(RemovedItemsAggregate itemsAggregate)
    {      
        SendActivity($"Removed {itemsAggregate.TotalItems} items", MessagePriority.Important, false, WorkspaceActivityType.MultipleRemoved);
    }

    /// <summary>
    /// Items and connections are summed into one number; aggregates of 3 and 1 items plus 2
    /// connections report "Removed 6 items".
    /// </summary>
    private void SendMultipleItemsRemovedActivity(List<RemovedItemsAggregate> itemsAggregate, List<IIOConnection> connections)
    {
        int itemsTotal = itemsAggregate.Sum(x => x.TotalItems);
        int numConnections = connections.Count;
        int total = itemsTotal + numConnections;
        SendActivity($"Removed {total} items", MessagePriority.Important, false, WorkspaceActivityType.MultipleRemoved);
    }

    /// <summary>
    /// Pasted items get their own history entry and activity type rather than going through
    /// TrackAddedItems.
    /// </summary>
    private void TrackCopyAndPaste(AddedItemsAggregate pastedItems)
    {
        History?.TrackCopyAndPaste(pastedItems);
        SendActivity($"Added {pastedItems.TotalItems} items by copy & pasting", MessagePriority.Important, false, WorkspaceActivityType.CopyAndPaste);
    }

    #endregion

}
