/*
 * Rebuilds connections among copied items and handles mouse interaction for dragging workspace
 * items, including the placement preview. For copying, the input and output lists per container
 * give each connection's end a position in its parent. The existing connections of each input are
 * then stored as index-based records, and the records are replayed on the copied containers by
 * looking up the same positions. For dragging, the handlers subscribed in AddDraggableItemHandler
 * share state: _CurrentlySelecting mutes drag deltas while a click updates the selection, and
 * _AtLeastOneDraggingMovement limits path-finding cleanup to the first delta of each drag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using SiMon_Classes;
using SiMon_Common.Extensions;
using SiMon_CommonControls.WPF.Controls;
using SiMon_CommonControls.WPF.Extensions;
using SiMon_CommonControls.WPF.Business;
using TorleLor.Editor.Models;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Converter;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using SiMon_Common;
using SiMon_Common.ReturnValues;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    /// <summary>
    /// Replays each record on the copies. It finds the copies of both original parents, takes the
    /// copied input at InputIndex and the copied output at OutputIndex, and adds a connection
    /// between them. For example, a record with InputIndex 1 and OutputIndex 0 links
    /// copiedInputParent.GetInputs()[1] to copiedOutputParent.GetOutputs()[0]. Skipped records
    /// leave no trace. A failed add only clears couldAddAllConnections, which is traced once at the
    /// end. The result groups the added connections by the copied input-side item.
    /// </summary>
    private async Task<Dictionary<IEditorItem, List<IIOConnection>>> AddConnectionsForCopiedItems(
        Dictionary<IIOElementContainer, IIOElementContainer> originalAndCopiedItems,
        List<ConnectionToRestore> connections)
    {
        var addedItemsAndConnections = new Dictionary<IEditorItem, List<IIOConnection>>();
        bool couldAddAllConnections = true;

        foreach (var connection in connections)
        {
            IOConnection connectionItem = connection.Connection;

            IOElement input = connectionItem.Input;
            var inputIOParent = input.IOParent;
            IOElement output = connectionItem.Output;
            var outputIOParent = output.IOParent;

            int indexOfInputIO = connection.InputIndex;
            int indexOfOutputIO = connection.OutputIndex;

            // Both ends must have a parent that appears in the original-to-copy map, so a
            // connection that reaches an item outside the copied set is not recreated.
            if (inputIOParent is null)
            {
                continue;
            }

            if (!originalAndCopiedItems.TryGetValue(inputIOParent, out var copiedInputParent))
            {
                continue;
            }

            if (outputIOParent is null)
            {
                continue;
            }

            if (!originalAndCopiedItems.TryGetValue(outputIOParent, out var copiedOutputParent))
            {
                continue;
            }

            // When copying rather than cutting, a copied DataKonfigItem on the input side gets no
            // connection and is only flagged IsInputAlreadyInUse. When cutting, this branch is
            // skipped and the connection is rebuilt like any other.
            if (!_CutInsteadOfCopy && copiedInputParent is DataKonfigItem dkItem)
            {
                dkItem.IsInputAlreadyInUse = true;
                continue;
            }

            IOElement? copiedInput = null;
            IOElement? copiedOutput = null;
            var copiedInputs = copiedInputParent.GetInputs();
            var copiedOutputs = copiedOutputParent.GetOutputs();

            // The Count checks cover a copy that has fewer inputs or outputs than the recorded
            // index. The `as` casts give null for elements that are not IOElement, and either case
            // skips the record.
            if (copiedInputs.Count > indexOfInputIO)
                copiedInput = copiedInputs[indexOfInputIO] as IOElement;
            if (copiedOutputs.Count > indexOfOutputIO)
                copiedOutput = copiedOutputs[indexOfOutputIO] as IOElement;

            if (copiedInput is null || copiedOutput is null)
            {
                continue;
            }

            // Connections are added one at a time and awaited, so they are created in record
            // order.
            var addConnectionResult = await TryAddConnection(copiedInput, copiedOutput, null, true);

            // A result that is not T0 counts as a failure, but the loop goes on with the remaining
            // records.
            if (!addConnectionResult.TryPickT0(out var addedConnectionResult, out var error))
            {
                couldAddAllConnections = false;
                continue;
            }

            // Copied containers serve as IEditorItem keys. The list for a key is created on its
            // first added connection and reused for later ones.
            var copiedInputItem = (IEditorItem)copiedInputParent;
            if (!addedItemsAndConnections.TryGetValue(copiedInputItem, out var inputParentConnections))
            {
                inputParentConnections = [];
                addedItemsAndConnections.Add(copiedInputItem, inputParentConnections);
            }

            var addedConnection = addedConnectionResult.Value;
            inputParentConnections.Add(addedConnection);
        }

        Trace.TraceInformation($"Could add all connections: {couldAddAllConnections}");

        return addedItemsAndConnections;
    }

    /// <summary>
    /// Turns connection objects into position records (the input's index in its parent, the
    /// output's index in its parent), which can be applied to copies whose element objects differ.
    /// A connection is kept only if both parents are keys of the matching input or output
    /// dictionary.
    /// </summary>
    private static List<ConnectionToRestore> FindRelevantConnections(
        Dictionary<IOElement, List<IOConnection>> inputsWithConnections,
        Dictionary<IIOElementContainer, List<IOElement>> containerAndInputs,
        Dictionary<IIOElementContainer, List<IOElement>> containerAndOutputs)
    {
        var connectionsToRestore = new List<ConnectionToRestore>();

        foreach (var (input, connections) in inputsWithConnections)
        {
            var inputParent = input.IOParent;
            if (inputParent is null)
            {
                continue;
            }

            // find the index of the input in the parent
            if (!containerAndInputs.TryGetValue(inputParent, out var parentInputs))
            {
                continue;
            }

            // IndexOf uses the same order that CollectAllInputs captured from GetInputs, which is
            // the order the copies are read in later.
            int inputIndex = parentInputs.IndexOf(input);

            foreach (var connection in connections)
            {
                var output = connection.Output;
                var outputParent = output.IOParent;
                if (outputParent is null)
                {
                    continue;
                }

                // find the index of the output in the parent
                if (!containerAndOutputs.TryGetValue(outputParent, out var parentOutputs))
                {
                    continue;
                }

                // A scan is used instead of IndexOf, so an output object that appears at several
                // positions gives one record per position.
                for (int i = 0; i < parentOutputs.Count; i++)
                {
                    if (parentOutputs[i] != output)
                    {
                        continue;
                    }

                    var connectionToRestore = new ConnectionToRestore(connection, inputIndex, i);

                    connectionsToRestore.Add(connectionToRestore);
                }
            }
        }

        return connectionsToRestore;
    }

    /// <summary>
    /// Gathers the current connections of each given input. Inputs with a null or empty result are
    /// left out, so every entry holds at least one connection. Only the first component of each
    /// returned tuple is kept.
    /// </summary>
    private Dictionary<IOElement, List<IOConnection>> FindInputsWithConnections(List<IOElement> inputs)
    {
        var inputsWithConnections = new Dictionary<IOElement, List<IOConnection>>();
        foreach (var input in inputs)
        {
            var connections = GetConnectionsIfExist(input);
            if (connections is null || connections.Count == 0)
            {
                continue;
            }

            var connectionsExceptOne = connections.Select(x => x.Item1).ToList();
            inputsWithConnections.Add(input, connectionsExceptOne);
        }

        return inputsWithConnections;
    }

    /// <summary>
    /// Narrows the original-to-copy item map to containers. A pair is dropped if either side does
    /// not implement IIOElementContainer, and only such pairs can be resolved by
    /// AddConnectionsForCopiedItems.
    /// </summary>
    private static Dictionary<IIOElementContainer, IIOElementContainer> TransformToIOElementContainer(
        Dictionary<EditorWorkspaceItem, EditorWorkspaceItem> itemPairs)
    {
        var parentPairs = new Dictionary<IIOElementContainer, IIOElementContainer>();
        foreach (var kvp in itemPairs)
        {
            var key = kvp.Key as IIOElementContainer;
            if (key is null)
            {
                continue;
            }

            var value = kvp.Value as IIOElementContainer;
            if (value is null)
            {
                continue;
            }

            parentPairs.Add(key, value);
        }

        return parentPairs;
    }

    /// <summary>
    /// Takes a snapshot of each container's inputs in their listed order, keeping only IOElement
    /// instances. The list positions become the indexes stored in ConnectionToRestore.
    /// Dictionary.Add throws if the same container appears twice in items.
    /// </summary>
    private static Dictionary<IIOElementContainer, List<IOElement>> CollectAllInputs(
        IEnumerable<IIOElementContainer> items)
    {
        var containerAndInputs = new Dictionary<IIOElementContainer, List<IOElement>>();
        foreach (var container in items)
        {
            var inputs = container.GetInputs().OfType<IOElement>().ToList();
            containerAndInputs.Add(container, inputs);
        }

        return containerAndInputs;
    }

    /// <summary>
    /// Same as CollectAllInputs but for GetOutputs. Its positions become the output indexes, and a
    /// container listed twice also throws.
    /// </summary>
    private static Dictionary<IIOElementContainer, List<IOElement>> CollectAllOutputs(
        IEnumerable<IIOElementContainer> items)
    {
        var containerAndInputs = new Dictionary<IIOElementContainer, List<IOElement>>();
        foreach (var container in items)
        {
            var inputs = container.GetOutputs().OfType<IOElement>().ToList();
            containerAndInputs.Add(container, inputs);
        }

        return containerAndInputs;
    }

    /// <summary>
    /// Reverses the container-to-elements map into element-to-container. Add throws if an element
    /// is listed twice, whether under one container or two.
    /// </summary>
    private static Dictionary<IOElement, IIOElementContainer> MapIOElementsToContainer(
        Dictionary<IIOElementContainer, List<IOElement>> items)
    {
        var ioElementContainer = new Dictionary<IOElement, IIOElementContainer>();
        foreach (var (key, elements) in items)
        {
            foreach (var element in elements)
            {
                ioElementContainer.Add(element, key);
            }
        }

        return ioElementContainer;
    }

    /// <summary>
    /// Positions the placement preview border at the snapped point with the given size. With
    /// adjustForZoom, the point is divided by ContentScale. For example, scale 2 and point (200,
    /// 100) give (100, 50) before snapping. A zero scale is treated as 1 so the division stays
    /// finite.
    /// </summary>
    public void DrawSnappingPreview(double width, double height, Point? position = null, bool adjustForZoom = false)
    {
        var zoomControl = _ZoomAndPanControl;
        if (adjustForZoom && zoomControl is not null && position.HasValue)
        {
            double contentScale = zoomControl.ContentScale;
            if (contentScale.IsZero()) contentScale = 1;
            double zoomFactor = 1 / contentScale;
            position = new Point(position.Value.X * zoomFactor, position.Value.Y * zoomFactor);
        }

        var snappingPoint = GetSnappingPoint(position);
        _CurrentPlacementPreviewBorder.Margin = new Thickness(snappingPoint.X, snappingPoint.Y, 0, 0);
        _CurrentPlacementPreviewBorder.Height = height;
        _CurrentPlacementPreviewBorder.Width = width;
        ShowSnappingPreview = true;
    }

    /// <summary>
    /// Tuple version of the same steps. RemoveSnappingPreview calls this one with (0, 0).
    /// </summary>
    public void DrawSnappingPreview(double width, double height, (double, double)? position = null,
        bool adjustForZoom = false)
    {
        var zoomControl = _ZoomAndPanControl;
        if (adjustForZoom && zoomControl is not null && position.HasValue)
        {
            double contentScale = zoomControl.ContentScale;
            if (contentScale.IsZero()) contentScale = 1;
            double zoomFactor = 1 / contentScale;
            position = (position.Value.Item1 * zoomFactor, position.Value.Item2 * zoomFactor);
        }

        var (xPoint, yPoint) = GetSnappingPoint(position);
        _CurrentPlacementPreviewBorder.Margin = new Thickness(xPoint, yPoint, 0, 0);
        _CurrentPlacementPreviewBorder.Height = height;
        _CurrentPlacementPreviewBorder.Width = width;
        ShowSnappingPreview = true;
    }

    /// <summary>
    /// DrawSnappingPreview always sets ShowSnappingPreview to true, so the flag must be cleared
    /// after the call. Swapping the two lines would leave the preview shown.
    /// </summary>
    public void RemoveSnappingPreview()
    {
        DrawSnappingPreview(0, 0, (0, 0));
        ShowSnappingPreview = false;
    }

    /// <summary>
    /// Subscribes the workspace to the item's seven events. RemoveDraggableItemHandler must detach
    /// the same handlers, or a removed item keeps calling into the workspace. A null container is
    /// ignored.
    /// </summary>
    private void AddDraggableItemHandler(IDraggableContainer? draggable)
    {
        if (draggable is null) return;
        draggable.ContainerMouseEnter += Draggable_ContainerMouseEnter;
        draggable.ContainerMouseLeave += Draggable_ContainerMouseLeave;
        draggable.ContainerMouseDown += DraggableItem_ContainerMouseDown;
        draggable.ContainerMouseDoubleClick += DraggableItem_ContainerMouseDoubleClick;
        draggable.DragStarted += Draggable_DragStarted;
        draggable.DragCompleted += Draggable_DragCompleted;
        draggable.DragDelta += Draggable_DragDelta;
    }

    private void RemoveDraggableItemHandler(IDraggableContainer? draggable)
    {
        if (draggable is null) return;
        draggable.ContainerMouseEnter -= Draggable_ContainerMouseEnter;
        draggable.ContainerMouseLeave -= Draggable_ContainerMouseLeave;
        draggable.ContainerMouseDown -= DraggableItem_ContainerMouseDown;
        draggable.ContainerMouseDoubleClick -= DraggableItem_ContainerMouseDoubleClick;
        draggable.DragStarted -= Draggable_DragStarted;
        draggable.DragCompleted -= Draggable_DragCompleted;
        draggable.DragDelta -= Draggable_DragDelta;
    }
    
    /// <summary>
    /// Stores the hovered item's top-left corner, taken from its Margin. Leaving any item resets
    /// both values to 0.
    /// </summary>
    private void Draggable_ContainerMouseEnter(object sender, PointerEventArgs e)
    {
        var item = sender as EditorWorkspaceItem;
        if (item is null) return;
        HoverItemXCoordinate = item.Margin.Left;
        HoverItemYCoordinate = item.Margin.Top;
    }

    private void Draggable_ContainerMouseLeave(object sender, PointerEventArgs e)
    {
        HoverItemXCoordinate = 0;
        HoverItemYCoordinate = 0;
    }

    /// <summary>
    /// _CurrentlySelecting is set before the early returns and cleared in finally, so
    /// Draggable_DragDelta ignores moves while the selection is updated, including across the
    /// await. An early return inside try skips the Keyboard.Focus call, which is reached only after
    /// the full selection path.
    /// </summary>
    private async void DraggableItem_ContainerMouseDown(object sender, PointerButtonEventArgs e)
    {
        try
        {
            _CurrentlySelecting = true;

            if (CurrentMode != CurrentEditorMode.Selecting) return;
            if (sender is not EditorWorkspaceItem workspaceItem) return;

            await ResetActionStatus(false, true, true, true);

            HandleMouseDownForWorkspaceItem(workspaceItem);

            FindAndUpdateFullLinesInSelection();
        }
        finally
        {
            _CurrentlySelecting = false;
        }

        // focus on the workspace so hotkeys can be used directly
        Keyboard.Focus(this);
    }

    /// <summary>
    /// Ctrl-clicking a selected item deselects it, and the editor action is reset when nothing
    /// remains selected. A plain click on a selected item changes nothing. A plain click on an
    /// unselected item replaces the selection, while Ctrl adds to it. The zero-delta DIN A4 drag
    /// handling runs whatever WorkspaceDimensionMode is set.
    /// </summary>
    private void HandleMouseDownForWorkspaceItem(EditorWorkspaceItem workspaceItem)
    {
        bool isCtrlPressed = HotkeyHelper.CtrlPressed();
        bool isAlreadySelected = _CurrentlySelectedItems.ContainsKey(workspaceItem);
        if (isAlreadySelected)
        {
            if (isCtrlPressed)
            {
                _CurrentlySelectedItems.Remove(workspaceItem);
                CurrentlySelectedItemCount = _CurrentlySelectedItems.Count;
                workspaceItem.SetStatus(EditorItemStatus.Idle);
                if (CurrentlySelectedItemCount == 0) ResetEditorAction();
            }
        }
        else
        {
            if (!isCtrlPressed)
            {
                ClearSelectedItems(false);
                RemoveSnappingPreview();
            }

            SelectItems([workspaceItem]);
            HandleDragForDynamicDinA4WorkspaceDimensions(0, 0);
        }
    }

    /// <summary>
    /// Formats the selection as a boxed text table. The width is the longest TraceName plus 30,
    /// with 30 as the minimum. For example, a longest name of 12 characters gives width 42, and
    /// each row is padded to 42 between the bars.
    /// </summary>
    private void TraceCurrentSelection()
    {
        // --- 1. Build a compact trace ----------------------------------------------
        var sb = new StringBuilder();
        sb.AppendLine();

        var collection = _CurrentlySelectedItems;
        int count = collection.Count;
        int maxNameLength = count > 0
            ? collection.Max(x => x.Key.TraceName.Length)
            : 0;

        // header & footer must have the same width, so we calculate the width from the longest line
        int totalWidth = Math.Max(maxNameLength + 30, 30);

        sb.Append('|').Append('-', totalWidth).Append('|').AppendLine();
        sb.Append('|').AppendPadded($" Current selection: {count} item(s) ", totalWidth).Append('|').AppendLine();
        sb.Append('|').Append('-', totalWidth).Append('|').AppendLine();

        if (count > 0)
        {
            int index = 0;
            foreach (var (item, position) in collection)
            {
                sb.Append('|').AppendPadded($" - [{index:00}] {item.TraceName}, pos: {position}", totalWidth)
                    .Append('|').AppendLine();
                index++;
            }
        }
        else
        {
            sb.Append('|').AppendPadded(" None", totalWidth).Append("|").AppendLine();
        }

        sb.Append('|').Append('-', totalWidth).Append('|');

        // --- 2. Trace the string -----------------------------------------------------
        Trace.TraceInformation(sb.ToString());
    }

    private async void DraggableItem_ContainerMouseDoubleClick(object sender, EventArgs e)
    {
        var item = sender as EditorWorkspaceItem;
        if (item is null) return;

        // if the border was clicked, the selection will be cleared unless there is only one item selected
        if (item is SelectionBorderItem border)
        {
            Trace.TraceInformation(
                "Double click on selection border, clearing the selection unless there is only one item selected");

            if (CurrentlySelectedItemCount == 1)
            {
                // On an empty dictionary FirstOrDefault returns a default pair whose Key is null,
                // which the next check catches.
                var selectedItemEntry = _CurrentlySelectedItems.FirstOrDefault();
                var selectedItem = selectedItemEntry.Key;
                if (selectedItem is null) return;
                await ShowItemSettingsInFlyout(selectedItem);
            }
            else
            {
                // Reached when the selection has zero items or more than one.
                ClearSelectedItems(false);
            }
        }
        else
        {
            // item is EditorWorkspaceItem -> only show the flyout
            await ShowItemSettingsInFlyout(item);
        }
    }

    /// <summary>
    /// Drags are tracked only in Selecting mode. The mouse start point is taken relative to
    /// ContentGrid and the item's start from its Margin. Clearing the movement flag lets the first
    /// delta run the path-finding cleanup.
    /// </summary>
    private void Draggable_DragStarted(object sender, DraggingStartedEventArgs e)
    {
        if (CurrentMode != CurrentEditorMode.Selecting) return;
        if (sender is not EditorWorkspaceItem item) return;
        CurrentAction = CurrentEditorAction.MovingItemsByDragging;
        _DraggingStartPoint = Mouse.GetPosition(ContentGrid);
        _DraggingElementTopLeftCornerStartPoint = item.Margin.ToPoint();
        _AtLeastOneDraggingMovement = false;
    }

    private void Draggable_DragDelta(object sender, DraggingDeltaEventArgs e)
    {
        // ignore dragging when multi selecting
        if (_CurrentlySelecting) return;

        // This runs before the mode and sender checks, so it applies to any sender in any mode
        // once selection handling is not in progress.
        HandlePathFindingForDraggingDelta();
        _AtLeastOneDraggingMovement = true;

        if (CurrentMode != CurrentEditorMode.Selecting) return;
        if (sender is not EditorWorkspaceItem item) return;

        if (HotkeyHelper.ShiftPressed())
        {
            // Holding Shift hides the preview on every delta while it is held.
            RemoveSnappingPreview();
        }

        double horizontalChange = e.HorizontalChange;
        double verticalChange = e.VerticalChange;

        // Each mode routes the delta to its own handler. A mode not listed here moves nothing.
        switch (WorkspaceDimensionMode)
        {
            case WorkspaceDimensionMode.Fixed:
                HandleDragForFixedWorkspaceDimensions(horizontalChange, verticalChange);
                break;
            case WorkspaceDimensionMode.Dynamic:
                HandleDragForDynamicWorkspaceDimensions(horizontalChange, verticalChange);
                break;
            case WorkspaceDimensionMode.DynamicDinA4:
                HandleDragForDynamicDinA4WorkspaceDimensions(horizontalChange, verticalChange);
                break;
        }
    }

    /// <summary>
    /// The flag is still false only on the first delta of a drag, so lines in the selection are
    /// hidden and the path-finding raster is removed once per drag, and only while path finding is
    /// active.
    /// </summary>
    private void HandlePathFindingForDraggingDelta()
    {
        if (_AtLeastOneDraggingMovement) // only execute once when the dragging starts
            return;
        if (!IsPathFindingActive()) return;

        HideLinesInSelection(null);
        RemovePathFindingRaster();
    }
}
