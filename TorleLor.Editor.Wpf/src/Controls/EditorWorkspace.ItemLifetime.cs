/*
 * Removes workspace items and connection lines, whether they come from the current selection, from
 * callers of the public interface or from the debug eraser. The public overloads narrow interface
 * types to EditorWorkspaceItem, EditorLine or IOConnection with OfType or a type test, unpack the
 * argument objects into flags and hand over to private workers. Batch workers call the single-item
 * workers with resetting, line updating and tracking switched off, then do each of these once at
 * the end. _LineDictionary maps connections and lines in both directions, and _EditorItemLines
 * lists the lines of each IO container; removal keeps both in step with the cache, the visual
 * tree, the selected page layer, the selection and the clipboard.
 */
using System.Windows;

using SiMon_Classes;

using SiMon_Common.Messages.Async;

using SiMon_CommonControls.WPF.Models;

using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;

namespace TorleLor.Editor.Controls;

/// <summary>
/// This partial class of EditorWorkspace handles the lifetime of the items.
/// </summary>
public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    #region Remove selected Lines of Workspace Items
    /// <summary>
    /// Only the two waiting states do anything. Line mode removes the selected line without asking,
    /// and selection mode asks first. ResetActionStatus runs in both cases, even when the user
    /// declined or nothing was removed.
    /// </summary>
    public async Task RemoveSelectedItems()
    {
        switch (CurrentAction)
        {
            case CurrentEditorAction.WaitingForLineAction:
                RemoveLineInSelection();
                await ResetActionStatus();
                break;
            case CurrentEditorAction.WaitingForSelectionAction:
                await RemoveWorkspaceItemsInSelection();
                await ResetActionStatus();
                break;
        }
    }

    private async Task RemoveWorkspaceItemsInSelection()
    {
        // The keys are copied because each removal deletes its entry from _CurrentlySelectedItems
        // while the loop is still running.
        var selectedItems = _CurrentlySelectedItems.Keys.ToList();
        if (CurrentAction != CurrentEditorAction.WaitingForSelectionAction || selectedItems.Count == 0) return;
        
        // Any answer other than Yes, including Cancel, leaves the items and the selection as they
        // are.
        var result = await AskUserForItemDeletionConfirmation();
        if (result != YesNoCancelDialogResult.Yes) return;

        // The whole batch is tracked as one aggregate tagged MultiSelection; action reset and
        // content expansion use their default value, true.
        await RemoveWorkspaceItems(selectedItems, trackActivity: true, origin: RemoveMultipleItemsOriginAction.MultiSelection);

        // The border and snapping preview are hidden only after an actual deletion; the early
        // returns above leave them shown.
        ShowSelectionBorder = false;
        ShowSnappingPreview = false;
    }

    /// <summary>
    /// Each RemoveConnection call uses the default flags, so every line updates the lines and is
    /// tracked as its own activity, and UpdateLines then runs once more at the end.
    /// </summary>
    private async Task RemoveAllLinesInSelection()
    {
        var result = await AskUserForAllConnectionDeletionConfirmation();
        if (result != YesNoCancelDialogResult.Yes) return;

        var linesInSelection = GetAllLinesForSelection();
        foreach (var line in linesInSelection)
        {
            RemoveConnection(line);
        }

        UpdateLines();
    }

    /// <summary>
    /// The line is taken from _SelectedLine once, so the null check and the removal see the same
    /// instance.
    /// </summary>
    private void RemoveLineInSelection()
    {
        var selectedLine = _SelectedLine;
        if (CurrentAction == CurrentEditorAction.WaitingForLineAction && selectedLine is not null)
        {
            RemoveConnection(selectedLine);
        }
    }
    #endregion

    #region Remove selected WorkspaceItems
    /// <summary>
    /// Entries that are not EditorWorkspaceItem are skipped silently by OfType, and the returned
    /// aggregate only covers the ones that were removed.
    /// </summary>
    public async Task<RemovedItemsAggregate> RemoveWorkspaceItems(IEnumerable<IEditorWorkspaceItem> items, RemoveMultipleWorkspaceItemsArgs args)
    {
        var resetActionStatus = args.ResetActionStatus;
        var expandContent = args.ExpandContent;
        var trackActivity = args.TrackActivity;
        var origin = args.OriginAction;

        return await RemoveWorkspaceItems(items
            .OfType<EditorWorkspaceItem>(), resetActionStatus, expandContent, trackActivity, origin);
    }
    private async Task<RemovedItemsAggregate> RemoveWorkspaceItems(IEnumerable<EditorWorkspaceItem> items,
        bool resetActionStatus = true, bool expandContentAfterRemoving = true, bool trackActivity = true, RemoveMultipleItemsOriginAction origin = RemoveMultipleItemsOriginAction.Unknown)
    {
        // Materializing first means the source is enumerated once, before any item is removed from
        // the collections it may come from.
        var itemList = items.ToList();

        var results = new List<RemovedItemData>();
        foreach (var item in itemList)
        {
            // Per-item work runs with reset and tracking off, so a batch of 5 items leads to one
            // ResetActionStatus and one tracked entry instead of 5.
            var result = await RemoveWorkspaceItem
                (
                    item,
                    resetActionStatus: false, //     <- will be performed before exiting this method
                    trackActivity: false      //     <- will be performed at the end of exiting this method
                );
            
            results.Add(result);
        }

        if (expandContentAfterRemoving) ExpandContent();
        if (resetActionStatus) await ResetActionStatus();
        // Tracking gets its own aggregate, built from the same results list as the one returned.
        if (trackActivity) TrackRemovedItems(new RemovedItemsAggregate(results), origin);

        return new RemovedItemsAggregate(results);
    }
    
    public async Task<RemovedItemData> RemoveWorkspaceItem(IEditorWorkspaceItem item, RemoveWorkspaceItemArgs args)
    {
        // Other IEditorWorkspaceItem implementations return null and nothing is removed.
        if (item is not EditorWorkspaceItem workspaceItem) return null;

        var resetActionStatus = args.ResetActionStatus;
        var trackActivity = args.TrackActivity;

        return await RemoveWorkspaceItem(workspaceItem, resetActionStatus, trackActivity);
    }

    private async Task<RemovedItemData> RemoveWorkspaceItem(EditorWorkspaceItem item, bool resetActionStatus = true, bool trackActivity = true)
    {
        // The item goes to Idle and its handlers are unhooked before anything else, so events it
        // raises during teardown no longer reach the workspace.
        item.SetStatus(EditorItemStatus.Idle);
        RemoveWorkspaceItemHandler(item);

        var removedConnections = new List<IIOConnection>();
        if (item is IIOElementContainer iocontainer && _EditorItemLines.TryGetValue(iocontainer, out var lines))
        {
            var linesToRemove = lines.ToList();    // <- RemoveConnection also removes connection from the _EditorItemLines[item] collection, so a copy has to be returned by ToList()

            // The connections are not tracked on their own; they are collected in
            // removedConnections and passed to TrackRemovedItem and the result together with the
            // item.
            var removedItems = RemoveConnections(linesToRemove, updateLines: true, trackActivity: false);
            removedConnections.AddRange(removedItems);

            // RemoveConnections may already have emptied the list; Clear and Remove then drop the
            // container's entry from _EditorItemLines.
            lines.Clear();
            _EditorItemLines.Remove(iocontainer);
        }

        EditorItemCacheManager.RemoveWorkspaceItem(item);
        
        SendRefreshDatakonfigInputsMessage(item.ID, true);

        // Only the selected page layer is cleaned, removing both the element ID and its matching
        // ElementInfos entry; without a selected layer this step is skipped.
        if (SelectedPageLayer is not null)
        {
            SelectedPageLayer.Elements.Remove(item.ID);

            var itemInfo = SelectedPageLayer.ElementInfos.FirstOrDefault(x => x.ItemId == item.ID);
            if (itemInfo is not null) SelectedPageLayer.ElementInfos.Remove(itemInfo);
        }

        // Annotation items are hosted in AnnotationGrid and all other items in ContentGrid, so the
        // item must be removed from the panel that matches its type.
        if (item is TextAnnotationItem || item is ImageAnnotationItem) AnnotationGrid.Children.Remove(item);
        else ContentGrid.Children.Remove(item);

        if (_CurrentlySelectedItems.ContainsKey(item)) _CurrentlySelectedItems.Remove(item);
        if (_ClipboardCollection.Contains(item)) _ClipboardCollection.Remove(item);

        if (resetActionStatus) await ResetActionStatus();
        if (trackActivity) TrackRemovedItem(item, removedConnections);

        // The result pairs the item, wrapped in EditorItemAndPosition, with the connections
        // removed along with it.
        var changeInfo = new RemovedItemData(new EditorItemAndPosition(item), removedConnections);
        return changeInfo;
    }

    /// <summary>
    /// Each -= builds a new delegate for the same handler method; this still unsubscribes because
    /// delegates compare equal by target and method. The item is unhooked from the events of every
    /// interface it implements.
    /// </summary>
    private void RemoveWorkspaceItemHandler(EditorItemBase item)
    {
        item.ItemMessage -= new ItemMessageEventHandler(Item_ItemMessage);

        if (item is IDraggableContainer draggableContainer)
        {
            RemoveDraggableItemHandler(draggableContainer);
        }

        if (item is IIOElementContainer ioContainer)
        {
            ioContainer.IOElementSelected -= new IOElementSelectedEventHandler(IOElementHolder_IOElementSelected);
            ioContainer.IOElementMouseEnter -= new IOElementMouseEnterEventHandler(IOElementHolder_IOElementMouseEnter);
            ioContainer.IOElementMouseLeave -= new IOElementMouseLeaveEventHandler(IOElementHolder_IOElementMouseLeave);
        }

        if (item is IAnnotationItem annotation)
        {
            annotation.TextChanged -= new EventHandler<string>(AnnotationItem_TextChanged);
            annotation.DimensionsChanged -= new EventHandler<(double Width, double Height)>(AnnotationItem_DimensionsChanged);
        }
        if (item is IChangeDKValue dkvalue)
        {
            dkvalue.ChangeDatakonfig -= new DatakonfigChangeHandler(ChangeDKValueItem_ChangeDatakonfig);
        }

        if (item is IInspectDKChanges dkchanges)
        {
            dkchanges.InspectDatakonfigChanges -= new InspectDatakonfigChangesHandler(InspectDKChangesItem_InspectDatakonfigChanges);
        }
    }
    #endregion

    #region Remove Lines
    public List<IIOConnection> RemoveConnections(IEnumerable<IConnectionEditorItem> items, RemoveConnectionItemArgs args)
    {
        // Connection items that are not EditorLine are skipped silently.
        var lines = items.OfType<EditorLine>();
        var updateLines = args.UpdateLines;
        var trackActivity = args.TrackActivity;

        return RemoveConnections(lines, updateLines, trackActivity);
    }

    public List<IIOConnection> RemoveConnections(IEnumerable<IIOConnection> items, RemoveConnectionItemArgs args)
    {
        var connections = items.OfType<IOConnection>();
        var updateLines = args.UpdateLines;
        var trackActivity = args.TrackActivity;

        return RemoveConnections(connections, updateLines, trackActivity);
    }

    /// <summary>
    /// Null results (lines not in _LineDictionary) are dropped, so the list holds only connections
    /// that were really removed. UpdateLines and tracking still run once, even when that list is
    /// empty.
    /// </summary>
    private List<IIOConnection> RemoveConnections(IEnumerable<EditorLine> lines, bool updateLines = true, bool trackActivity = true)
    {
        var removedConnections = new List<IIOConnection>();
        foreach (var line in lines)
        {
            var result = RemoveConnection(line, updateLines: false, trackActivity: false);
            if (result is null) continue;

            removedConnections.Add(result);
        }

        if (updateLines) UpdateLines();
        if (trackActivity) TrackRemovedConnections(removedConnections);

        return removedConnections;
    }

    /// <summary>
    /// Works like the EditorLine batch, but each connection is first mapped to its line inside the
    /// single RemoveConnection.
    /// </summary>
    private List<IIOConnection> RemoveConnections(IEnumerable<IOConnection> connections, bool updateLines = true, bool trackActivity = true)
    {
        var removedConnections = new List<IIOConnection>();
        foreach (var connection in connections)
        {
            var result = RemoveConnection(connection, updateLines: false, trackActivity: false);
            if (result is null) continue;

            removedConnections.Add(result);
        }

        if (updateLines) UpdateLines();
        if (trackActivity) TrackRemovedConnections(removedConnections);

        return removedConnections;
    }

    public IIOConnection RemoveConnection(IConnectionEditorItem item, RemoveConnectionItemArgs args)
    {
        if (item is not EditorLine line) return null;

        var updateLines = args.UpdateLines;
        var trackActivity = args.TrackActivity;

        return RemoveConnection(line, updateLines, trackActivity);
    }

    public IIOConnection RemoveConnection(IIOConnection item, RemoveConnectionItemArgs args)
    {
        if (item is not IOConnection connection) return null;

        var updateLines = args.UpdateLines;
        var trackActivity = args.TrackActivity;

        return RemoveConnection(connection, updateLines, trackActivity);
    }

    private IIOConnection RemoveConnection(IOConnection connection, bool updateLines = true, bool trackActivity = true)
    {
        // A connection with no line in _LineDictionary returns null, and no state is changed.
        if (!_LineDictionary.TryGetValueByKey1(connection, out var line)) return null;

        return RemoveConnection(line, updateLines, trackActivity);
    }

    private IIOConnection RemoveConnection(EditorLine line, bool updateLines = true, bool trackActivity = true)
    {
        // A line that is not registered returns null before any state is changed.
        if (!_LineDictionary.TryGetValueByKey2(line, out var connection)) return null;

        _LineDictionary.RemoveByKey2(line);

        //// Remove line from cache collection

        foreach ((var key, var value) in _EditorItemLines)
        {
            value.Remove(line);
        }

        EditorItemCacheManager.RemoveConnection(connection);

        LineContainer.Children.Remove(line);

        // The refresh targets the parent of the connection's input side; the ID is null when Input
        // has no IOParent.
        SendRefreshDatakonfigInputsMessage(connection.Input.IOParent?.ID, true);

        if (updateLines) UpdateLines();
        if (trackActivity) TrackRemovedConnection(connection);

        return connection;
    }
    #endregion

    #region Erasing Debug Feature
    /// <summary>
    /// Debug eraser: lines hit by the circle are removed first and added to _ErasedLines. Items hit
    /// afterwards are stored in _ErasedElements as one aggregate per call, and only when the
    /// aggregate is not empty.
    /// </summary>
    private async Task Erase()
    {
        var eraser = _Eraser;
        if (eraser is null) return;

        var eraserCircle = GetEraserCircle(eraser);

        var erasedLines = EraseLines(eraserCircle);
        var erasedItems = await EraseWorkspaceItems(eraserCircle);

        if (erasedLines.Count > 0) _ErasedLines.AddRange(erasedLines);
        if (erasedItems.TotalItems > 0) _ErasedElements.Add(erasedItems);
    }

    private List<IIOConnection> EraseLines(CircleCollider eraserCircle)
    {
        // ToList is needed because RemoveConnections changes _LineDictionary, whose Key2s would
        // otherwise still be enumerated.
        var linesToRemove = _LineDictionary.Key2s.Where(line => line.IsHitByCircle(eraserCircle)).ToList();
        if (linesToRemove.Count == 0) return [];

        TraceMessage($"Erasing {linesToRemove.Count} line(s) at position {eraserCircle}", priority: MessagePriority.Debug);
        return RemoveConnections(linesToRemove, RemoveConnectionItemArgs.Erasing);
    }

    private async Task<RemovedItemsAggregate> EraseWorkspaceItems(CircleCollider eraserCircle)
    {
        var itemsToRemove = new List<EditorWorkspaceItem>();
        // Only ContentGrid is searched, so annotation items in AnnotationGrid are never erased;
        // the bounds of each item are computed once up front.
        var allWorkspaceItems = ContentGrid.Children.OfType<EditorWorkspaceItem>().ToDictionary(x => x, x => GetRect(x));

        foreach ((var item, var rect) in allWorkspaceItems)
        {
            if (Collisions.RectCircle(rect, eraserCircle))
            {
                itemsToRemove.Add(item);
            }
        }

        TraceMessage($"Erasing {itemsToRemove.Count} item(s) at position {eraserCircle}", priority: MessagePriority.Debug);
        // This is called even when no item was hit, with an empty list.
        return await RemoveWorkspaceItems(itemsToRemove, RemoveMultipleWorkspaceItemsArgs.Erase);
    }

    /// <summary>
    /// The circle's center is the ellipse's top-left margin plus the radius, taken from Width
    /// alone. For example, Margin Left 40 and Top 10 with Width 20 give radius 10 and center (50,
    /// 20). Height is ignored.
    /// </summary>
    private static CircleCollider GetEraserCircle(System.Windows.Shapes.Ellipse eraser)
    {
        var margin = eraser.Margin;
        var left = margin.Left;
        var top = margin.Top;
        var width = eraser.Width;
        var radius = width / 2;
        var xpos = left + radius;
        var ypos = top + radius;
        
        return new CircleCollider(xpos, ypos, radius);
    }
    #endregion

    /// <summary>
    /// async void event handler. Connections removes only the lines of the selection, while All
    /// removes the selected items, and each item's lines go with it.
    /// </summary>
    private async void BorderItem_RemoveElements(object sender, RemoveSelectedElementsEventArgs e)
    {
        switch (e.Type)
        {
            case RemoveSelectedElementsType.Connections:
                await RemoveAllLinesInSelection();
                break;
            case RemoveSelectedElementsType.All:
                await RemoveWorkspaceItemsInSelection();
                break;
        }
    }
}
