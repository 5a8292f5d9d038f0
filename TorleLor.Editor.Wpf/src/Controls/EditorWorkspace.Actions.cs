/*
 * Wires the workspace's command properties (delete, mode switching, zoom reset, settings, undo,
 * action history) to private handlers. It also builds the editor lines that join an input element
 * to an output element, either as straight segmented lines or from a path search run off the
 * calling thread. Copy and cut store the selected items, their connections, the selection position
 * and the current cache in the clipboard fields. Pasting reads those fields, so it depends on a
 * prior copy: it clones the items at an offset, restores connections between the clones, removes
 * the originals for a cut and passes the result to the history tracking calls. Every line created
 * here removes itself from _LineDictionary when it raises Close.
 */
using CommunityToolkit.Mvvm.Input;
using MahApps.Metro.IconPacks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using OneOf;
using OneOf.Types;
using SiMon_Classes;
using SiMon_Common.DataStructures;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Information;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using TorleLor.Editor.Pathfinding;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using static System.Linq.Enumerable;
using OneOfError = OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData>;
using OneOfMessage = OneOf.Types.Success<string>;
using OneOfMessageError = OneOf.OneOf<OneOf.Types.Success<string>, OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData>>;
using OneOfMessageSuccess = OneOf.Types.Success<SiMon_Common.ReturnValues.ErrorData>;
using OneOfPathFindingResult = OneOf.OneOf<OneOf.Types.Success<System.Collections.Generic.List<TorleLor.Editor.Pathfinding.Coordinate2D>>, OneOf.Types.Error<SiMon_Common.ReturnValues.ErrorData>>;
using TransformGroup = System.Windows.Media.TransformGroup;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase, IEditorWorkspace
{
    #region Actions
    public IAsyncRelayCommand DeleteSelectedItemsCommand
    {
        // Each read of the property builds a new command whose can-execute predicate always
        // returns true, so the command is never disabled and no running state is shared between
        // reads.
        get => new AsyncRelayCommand(DeleteSelectedItems, () => true);
    }

    public ICommand SetPanningModeCommand
    {
        get => new RelayCommand(SetPanningMode, () => true);
    }

    public ICommand SetSelectionModeCommand
    {
        get => new RelayCommand(SetSelectionMode, () => true);
    }

    public ICommand SetErasingModeCommand
    {
        get => new RelayCommand(SetErasingMode, () => true);
    }

    public ICommand ResetZoomCommand
    {
        get => new RelayCommand(ResetZoom, () => true);
    }

    public IAsyncRelayCommand OpenWorkspaceSettingsCommand
    {
        // The command parameter arrives typed as WorkspaceSetting and is passed on to choose what
        // the settings flyout shows.
        get => new AsyncRelayCommand<WorkspaceSetting>(OpenWorkspaceSettings, _ => true);
    }

    public IAsyncRelayCommand UndoLastEditorActionCommand
    {
        get => new AsyncRelayCommand(UndoLastEditorAction, () => true);
    }

    public IAsyncRelayCommand OpenActionHistoryCommand
    {
        get => new AsyncRelayCommand(OpenActionHistory, () => true);
    }

    private async Task DeleteSelectedItems()
    {
        await RemoveSelectedItems();
    }

    private void SetPanningMode()
    {
        // Panning turns off the eraser cursor and clears the current selection before switching
        // mode, so no selection survives into panning.
        DisableEraserMouseFollower();
        ClearSelectedItems(true);
        CurrentMode = CurrentEditorMode.Panning;
    }

    private void SetSelectionMode()
    {
        // Unlike panning, switching to selection keeps whatever is already selected.
        DisableEraserMouseFollower();
        CurrentMode = CurrentEditorMode.Selecting;
    }

    private void SetErasingMode()
    {
        // The mode is set first, then the eraser is reset to inactive before its mouse follower is
        // shown.
        CurrentMode = CurrentEditorMode.Erasing;
        SetEraserInactive();
        EnableEraserMouseFollower();
    }

    private void ResetZoom()
    {
        ResetZoomAnimated();
    }

    private async Task OpenWorkspaceSettings(WorkspaceSetting setting)
    {
        // The flyout is opened before Show is called; the null-conditional call means nothing is
        // shown if no flyout exists after opening.
        await OpenWorkspaceSettingsFlyout();
        _WorkspaceSettingsFlyout?.Show(setting);
    }

    private async Task UndoLastEditorAction()
    {
        // Undo does nothing, and raises no error, when there is no history or nothing left to
        // undo.
        var history = History;
        if (history is null)
        {
            return;
        }

        if (!history.CanUndo())
        {
            return;
        }

        await history.UndoAsync();
    }

    private async Task OpenActionHistory()
    {
        // The flyout is opened through the messenger synchronously; awaiting a completed task adds
        // no delay.
        ControlMessenger.OpenActionHistoryFlyout(this);
        await Task.CompletedTask;
    }

    #endregion

    private bool DoesConnectionExist(IOConnection connection)
    {
        var input = connection.Input;
        var output = connection.Output;

        // Connections match by the identity of both ends, in direction: a connection with input
        // and output swapped does not count as existing.
        return _LineDictionary.Key1s.Any(x => x.Input == input && x.Output == output);
    }

    private List<Tuple<IOConnection, EditorLine>> GetConnectionsIfExist(IIOElement ioItem)
    {
        // Returns every stored connection and line pair where the element is either the input or
        // the output, so an element used on both sides appears in several pairs.
        return _LineDictionary
            .Where(x => x.Item1.Input == ioItem || x.Item1.Output == ioItem)
            .ToList();
    }

    private void AddConnection(IIOElementContainer container, EditorLine line)
    {
        // Null arguments and containers with no entry in _EditorItemLines are ignored silently, so
        // the line is not recorded for them.
        if (container is null || line is null) return;

        if (!_EditorItemLines.TryGetValue(container, out var lines)) return;

        lines?.Add(line);
    }

    #region Line Creation

    private EditorLine CreateLineWithoutPathFinding(IOConnection connection)
    {
        return CreateSegmentedStraightLine(connection);
    }

    private StraightSegmentedEditorLine CreateSegmentedStraightLine(IOConnection connection)
    {
        var io1 = connection.Input;
        var io2 = connection.Output;

        // Both endpoints are positions relative to the workspace, taken from the input and output
        // elements.
        var io1Position = GetRelativePosition(io1);
        var io2Position = GetRelativePosition(io2);

        var connectionLine = new StraightSegmentedEditorLine(io1Position, io2Position)
        {
            ControlMessenger = ControlMessenger
        };

        var extendedConnectionData = connection.ExtendedConnectionData;
        // The stored smart-line flag and segment points are applied, so a recreated line keeps the
        // bends saved for this connection.
        connectionLine.UseSmartLines = extendedConnectionData.UsesSmartLines;
        var segmentPoints = extendedConnectionData.SegmentPoints;
        connectionLine.ApplySegmentationPoints(segmentPoints.ToPoints());

        // Closing the line drops it from _LineDictionary; property changes are written back to the
        // cache through Line_PropertiesUpdated.
        connectionLine.Close += (_, _) => _LineDictionary.RemoveByValue(connectionLine);
        connectionLine.PropertiesUpdated += Line_PropertiesUpdated;

        return connectionLine;
    }

    private void Line_PropertiesUpdated(object? sender, EditorPathPropertiesUpdatedEventArgs e)
    {
        Trace.TraceInformation("Line properties were updated!");

        // Updates are ignored unless the sender is an EditorLine registered in _LineDictionary,
        // because the connection is needed as the cache key.
        if (sender is not EditorLine line) return;
        if (!_LineDictionary.TryGetValueByKey2(line, out var connection)) return;

        var properties = e.Properties;

        EditorItemCacheManager.AddOrUpdateExtendedConnectionData(connection, properties);
    }

    private async Task<PathFindingEditorLine?> CreateLineWithPathFinding(IOConnection connection)
    {
        // The search grid is fetched without drawing the raster or refreshing it.
        var searchGrid = GetSearchGrid(drawRaster: false, update: false);
        var io1 = connection.Input;
        var io2 = connection.Output;

        // HierarchicalPathFinding maps to GeneralPath and every other mode to AStar8D; this value
        // only labels the line, while the search itself uses the settings.
        var currentAlgorithm = PathMode switch
        {
            PathMode.PathFinding_AStar8D => PathFindingAlgorithm.AStar8D,
            PathMode.HierarchicalPathFinding => PathFindingAlgorithm.GeneralPath,
            _ => PathFindingAlgorithm.AStar8D,
        };

        var settings = GetPathFindingSettings();
        var io1Position = GetRelativePosition(io1);
        var io2Position = GetRelativePosition(io2);

        // The search runs on a thread-pool thread; on an error result the method returns null
        // instead of a line.
        var result = await Task.Run(() => PathFindingFacade!.SearchPath(searchGrid, io1Position.ToCoordinate2D(), io2Position.ToCoordinate2D(), settings));

        if (!result.TryPickT0(out var segmentsSuccess, out _)) return null;

        var geometry = PathFindingFacade!.CreatePathGeometry(
            segmentsSuccess.Value,
            io1Position,
            io2Position);

        var line = new PathFindingEditorLine()
        {
            ControlMessenger = ControlMessenger,
            NeedsToBeUpdated = true,
            Algorithm = currentAlgorithm
        };

        line.UpdateLineGeometry(geometry);
        // The handler removes the line from _LineDictionary only when the sender is a
        // PathFindingEditorLine.
        line.Close += (o, e) => { if (o is PathFindingEditorLine pathFindingLine) _LineDictionary.RemoveByValue(pathFindingLine); };

        return line;
    }

    /// <summary>
    /// Builds the line from coordinates already found, taking the algorithm label from the settings
    /// used for that search.
    /// </summary>
    private PathFindingEditorLine CreateLineAfterPathFinding(List<Coordinate2D> coordinates, Point startPoint, Point endPoint, PathFindingSettings settings)
    {
        var geometry = PathFindingFacade!.CreatePathGeometry(
            coordinates,
            startPoint,
            endPoint);

        var line = new PathFindingEditorLine()
        {
            ControlMessenger = ControlMessenger,
            NeedsToBeUpdated = true,
            Algorithm = settings.Algorithm
        };

        line.UpdateLineGeometry(geometry);
        line.Close += (o, e) => { if (o is PathFindingEditorLine pathFindingLine) _LineDictionary.RemoveByValue(pathFindingLine); };

        return line;
    }

    private async Task AddMultipleLinesForPathFinding(List<IOConnection> connections, bool addToCache = true)
    {
        // All searches in the batch share one grid and one settings object, both taken once before
        // any search starts.
        var searchGrid = GetSearchGrid(drawRaster: false, update: false);
        var settings = GetPathFindingSettings();

        var parameterCollection = new List<ConnectionPathFindingParameter>();

        // Start and end positions are read here on the calling thread, before the parallel phase
        // begins.
        foreach (var connection in connections)
        {
            var io1 = connection.Input;
            var io2 = connection.Output;

            var startPoint = GetRelativePosition(io1);
            var endPoint = GetRelativePosition(io2);

            parameterCollection.Add(new ConnectionPathFindingParameter(connection, startPoint, endPoint, settings));
        }

        var connectionCoordinatesCollection = new ConcurrentDictionary<ConnectionPathFindingParameter, SearchResult>();

        // Each connection is searched in parallel; results are kept in a concurrent dictionary
        // keyed by the parameter object, so every connection yields exactly one entry.
        await Parallel.ForEachAsync(parameterCollection, async (pathFindingParameter, _) =>
        {
            var startPoint = pathFindingParameter.StartPoint;
            var endPoint = pathFindingParameter.EndPoint;
            var searchResult = PathFindingFacade!.SearchPath(searchGrid, startPoint.ToCoordinate2D(), endPoint.ToCoordinate2D(), settings);

            connectionCoordinatesCollection.TryAdd(pathFindingParameter, searchResult);

            await Task.CompletedTask;
        });

        // After the parallel await, lines are created in the dictionary's enumeration order, which
        // is not guaranteed to match the order of the input list.
        foreach (var (pathFindingParameter, searchResult) in connectionCoordinatesCollection)
        {
            var connection = pathFindingParameter.Connection;
            EditorLine line;

            if (searchResult.TryPickT0(out var coordinatesResult, out _))
            {
                // Create a segmented path line
                var coordinates = coordinatesResult.Value;
                var startPoint = pathFindingParameter.StartPoint;
                var endPoint = pathFindingParameter.EndPoint;

                line = CreateLineAfterPathFinding(coordinates, startPoint, endPoint, settings);
            }
            else
            {
                // Create a line without path finding
                line = CreateSegmentedStraightLine(connection);
            }

            // A failed search does not drop the connection: it still gets a straight segmented
            // line and is added like the rest.
            AddConnection(connection, line, addToCache: addToCache);
        }
    }

    #endregion

    private bool AttemptCopySelectionIntoClipboard(bool cutInsteadOfCopy = false)
    {
        // The clipboard is emptied first, so copying with nothing selected leaves it empty and
        // returns false.
        _ClipboardCollection.Clear();
        _ClipboardConnections.Clear();

        if (_CurrentlySelectedItems.Count == 0) return false;

        var allItems = _CurrentlySelectedItems.Keys.ToList();

        _ClipboardCollection.AddRange(allItems);
        var relevantConnections = GetRelevantLineInformationForCopy(allItems);
        _ClipboardConnections.AddRange(relevantConnections);
        _CutInsteadOfCopy = cutInsteadOfCopy;
        _SelectionCopyLocation = GetSelectionCoordinates();
        // The cache reference captured here is what RemoveCutItems later requires before removing
        // cut items.
        _ClipboardCache = EditorCache;

        // With three items selected the toast reads "Copied 3 elements into clipboard".
        ShowToast($"Copied {allItems.Count} elements into clipboard");
        SendActivity($"{allItems.Count} elements copied into clipboard");

        return true;
    }

    private async Task<bool> AttemptPastingClipboard(bool useFixedOffset = false)
    {
        if (_ClipboardCollection.Count == 0) return false;

        var isCutOperation = _CutInsteadOfCopy;
        // With useFixedOffset the items move 100 to the right and by _FixedVerticalOffset
        // downward; otherwise the offset is recomputed from the mouse.
        var horizontalOffset = 100d;
        var verticalOffset = _FixedVerticalOffset;

        // Calculate the actual paste position
        if (!useFixedOffset)
        {
            var mouseSnappingPoint = GetSnappingPoint((Point?)null);
            mouseSnappingPoint = AdjustMousePositionForPasting(mouseSnappingPoint);

            var selectionPoint = _SelectionCopyLocation;
            // Offset is the snapped mouse point minus the copy location: copied at (200,150) with
            // the mouse snapped to (420,310), the offset is (220,160), so an item with margin Left
            // 230 and Top 180 lands at (450,340).
            horizontalOffset = mouseSnappingPoint.X - selectionPoint.X;
            verticalOffset = mouseSnappingPoint.Y - selectionPoint.Y;
        }

        var itemsToAdd = new Dictionary<EditorWorkspaceItem, Point>();
        var copiedItems = new Dictionary<EditorWorkspaceItem, EditorWorkspaceItem>();
        var clipboardContent = GetRectangleContainingItems(_ClipboardCollection);
        var clipboardContentRect = clipboardContent.Item1;

        foreach (var item in _ClipboardCollection)
        {
            var itemMargin = item.Margin;
            var currentPosition = new Point(itemMargin.Left + horizontalOffset, itemMargin.Top + verticalOffset);

            // Items whose new instance is not an EditorWorkspaceItem are skipped and get neither a
            // copy nor connections.
            if (item.CreateNewInstance() is not EditorWorkspaceItem copiedItem)
                continue;

            copiedItem.CopySettings(item);
            copiedItem.ReorderIOs();

            itemsToAdd.Add(copiedItem, currentPosition);
            // The original-to-clone map is what lets connections between originals be rebuilt
            // between their clones.
            copiedItems.Add(item, copiedItem);
        }

        // Items from a cut are not selected on add, while copied ones are; both are selected
        // explicitly further down.
        var itemsAndPositions = itemsToAdd.Select(x => new EditorItemAndPosition
        {
            EditorItem = x.Key,
            Position = (SiMon_Common.Models.Point2D)x.Value.ToTuple(),
            SelectAfterAdd = !isCutOperation
        });

        var args = isCutOperation
            ? AddMultipleWorkspaceItemsArgs.CutAndPaste(offsetCoordinatesForWorkspaceExpansion: true)
            : AddMultipleWorkspaceItemsArgs.CopyAndPaste(offsetCoordinatesForWorkspaceExpansion: true);
        var addedWorkspaceItems = AddWorkspaceItems(itemsAndPositions, args);

        var connections = _ClipboardConnections.ToList(); // Important: Make a copy in order to mutate connections later on
        var addedConnectionsForItems = await TryAddingConnectionsForCopiedItems(copiedItems, connections);
        var addedItems = addedWorkspaceItems.Combine(addedConnectionsForItems);

        var itemsToSelect = itemsToAdd
            .Select(x => x.Key)
            .ToList();

        // Originals are removed only after clones and their connections exist; for a copy this
        // returns null.
        var removedItems = await RemoveCutItems();

        ExpandContent(); // This function checks if the content actually exceeds inside the visual canvas.
        // The selection border is moved by the same offset as the items, so it frames the pasted
        // block.
        clipboardContentRect.Offset(horizontalOffset, verticalOffset);
        UpdateSelectionBorderDimensions(clipboardContentRect);
        ClearSelectedItems(false);
        SelectItems(itemsToSelect, false);

        ShowToast($"Pasted {itemsToSelect.Count} items");
        SendActivity($"{itemsToSelect.Count} items pasted", priority: MessagePriority.Change);

        // Passes Guid.Empty and true to the refresh message after every paste.
        SendRefreshDatakonfigInputsMessage(Guid.Empty, false, null, true);

        TraceCurrentSelection();

        // A cut is tracked as cut-and-paste only if the removal returned an aggregate; otherwise,
        // such as when no cache was captured, it is tracked like a copy.
        if (isCutOperation && removedItems is not null)
        {
            TrackCutAndPaste(addedItems, removedItems);
        }
        else
        {
            TrackCopyAndPaste(addedItems);
        }

        return true;
    }

    private static Point AdjustMousePositionForPasting(Point mouseposition)
    {
        // Each axis is clamped on its own and only when negative: (-10, 40) becomes (25, 40), and
        // 0 stays 0.
        if (mouseposition.X < 0)
            mouseposition.X = 25;

        if (mouseposition.Y < 0)
            mouseposition.Y = 25;

        return mouseposition;
    }

    private async Task<RemovedItemsAggregate?> RemoveCutItems()
    {
        // Returns null for a copy, or when no cache was captured during the copy, and then nothing
        // is removed.
        if (!_CutInsteadOfCopy) return null;

        // The removal works on a copy of the clipboard list, not on _ClipboardCollection itself.
        var clipboardCollection = _ClipboardCollection.ToList();
        var clipboardConnections = _ClipboardConnections;
        var clipboardCache = _ClipboardCache;

        if (clipboardCache is null) return null;

        return await RemoveWorkspaceItems(clipboardCollection, RemoveMultipleWorkspaceItemsArgs.Cut);
    }

    private List<ConnectionToRestore> GetRelevantLineInformationForCopy(List<EditorWorkspaceItem> itemsToCopy)
    {
        // Only items that hold IO elements contribute connections; their inputs and outputs are
        // gathered per container.
        var ioContainers = itemsToCopy.OfType<IIOElementContainer>().ToList();

        var inputDictionary = CollectAllInputs(ioContainers);
        var outputDictionary = CollectAllOutputs(ioContainers);

        var allInputs = inputDictionary
            .SelectMany(x => x.Value)
            .ToList();

        // Connections are found from the inputs' side and then filtered against both the input and
        // the output maps of the copied containers.
        var inputConnectionMap = FindInputsWithConnections(allInputs);
        var relevantConnections = FindRelevantConnections(inputConnectionMap, inputDictionary, outputDictionary);

        return relevantConnections;
    }

    private async Task<Dictionary<IEditorItem, List<IIOConnection>>> TryAddingConnectionsForCopiedItems(Dictionary<EditorWorkspaceItem, EditorWorkspaceItem> itemPairs, List<ConnectionToRestore> relevantConnections)
    {
        var ioElementContainer = TransformToIOElementContainer(itemPairs);

        Trace.TraceInformation($"Found {relevantConnections.Count} connections to copy");

        var connections = await AddConnectionsForCopiedItems(ioElementContainer, relevantConnections);

        // Lines are refreshed once, after all connections for the copied items have been added.
        UpdateLines();

        return connections;
    }
}
