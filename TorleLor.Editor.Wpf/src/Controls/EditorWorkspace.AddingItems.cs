/*
 * Adds editor items and IO connections to the workspace and reports each change as an activity
 * message. The item overloads all lead to one core AddWorkspaceItem. It records the item in the
 * selected page layer, puts it on a grid, registers its line collection and event handlers,
 * positions it, and then optionally caches it, expands content, refreshes search and tracks
 * activity. Connections take a similar path: TryAddConnection validates the pair, then
 * AddConnection builds an EditorLine, registers it in _LineDictionary and with both parent items,
 * optionally caches it and shows it in LineContainer. SendActivity both publishes messages through
 * ControlMessenger and counts each activity type in PageService.ActivityTrackingDictionary.
 */
using CommunityToolkit.Mvvm.Messaging;
using OneOf;
using OneOf.Types;
using SiMon_Classes;
using SiMon_Common;
using SiMon_Common.Extensions;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Lines;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Events;
using TorleLor.Editor.Events.Arguments;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using SiMon_Common.DataStructures;
using TorleLor.Editor.Services;
using TorleLor.Shared;
using TorleLor.Shared.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Path = System.Windows.Shapes.Path;

namespace TorleLor.Editor.Controls;

public partial class EditorWorkspace : EditorItemBase,
    IEditorWorkspace
{
    #region Properties

    // Tracks cut & paste:
    private void TrackCutAndPaste(AddedItemsAggregate pastedItems, RemovedItemsAggregate cutItems)
    {
        // History is optional; without it nothing is recorded for undo, but the activity message
        // is still sent and counted under CutAndPaste.
        History?.TrackCutAndPaste(pastedItems, cutItems);

        // The text reports both totals, e.g. 3 pasted and 2 cut items gives "Added 3, removed 2
        // items by cut & pasting".
        SendActivity(
            messageText: $"Added {pastedItems.TotalItems}, removed {cutItems.TotalItems} " +
                $"items by cut & pasting",
            priority: MessagePriority.Information,
            activity: WorkspaceActivityType.CutAndPaste);
    }

    // Tracks movement:
    private void TrackItemMovement(IEnumerable<IEditorWorkspaceItem> items, Vector2D movementVector)
    {
        // Undo tracking is skipped when History is null, but the movement activity is still sent
        // afterwards.
        History?.TrackMovement(items, movementVector);
        SendMovementActivity(items);
    }

    private void SendMovementActivity(IEnumerable<IEditorWorkspaceItem> items)
    {
        // Count() enumerates the sequence to build the text, e.g. two moved items give "Moved 2
        // item(s)", counted under ItemsMoved.
        SendActivity($"Moved {items.Count()} item(s)", 
            MessagePriority.Information,
            activity: WorkspaceActivityType.ItemsMoved);
    }

    // Track added/removed connections:
    private static string GetConnectionActivityText(IIOConnection connection, ConnectionAction action)
    {
        // GetParent() may return null, which leaves the description null and drops the detailed
        // part of the text.
        string inputItemDescription = connection.Input.GetParent()?.ItemDescription;
        string inputName = connection.Input.IOName;
        string outputItemDescription = connection.Output.GetParent()?.ItemDescription;
        string outputName = connection.Output.IOName;

        string activityText = $"{action} connection";

        // Endpoint details are added only when both parent descriptions are present, e.g. "…
        // connection between: Pump [In] and Valve [Out]"; otherwise the text stays "{action}
        // connection".
        if (!string.IsNullOrWhiteSpace(inputItemDescription) && !string.IsNullOrWhiteSpace(outputItemDescription))
        {
            activityText += $" between: {inputItemDescription} [{inputName}] and {outputItemDescription} [{outputName}]";
        }

        return activityText;
    }

    #endregion

    #region Activity

    /// <summary>
    /// Only concrete IOElement instances are reported; any other IIOElement implementation returns
    /// without a message.
    /// </summary>
    private void SendIOClickedTraceActivity(IIOElement element)
    {
        if (element is not IOElement io) return;

        string itemDescription = io.IOParent?.ItemDescription;
        string ioName = io.IOName;

        string activityText = $"Clicked on IO: ";

        // Without a parent description neither the IO name nor the description is appended, so the
        // trace text stays "Clicked on IO: ".
        if (!string.IsNullOrWhiteSpace(itemDescription))
        {
            activityText += $"{ioName} [{itemDescription}]";
        }

        SendActivity(activityText, MessagePriority.Trace);
    }

    /// <summary>
    /// Uses the default activity type, so these messages are all counted under the same default
    /// key.
    /// </summary>
    private void SendSuccessActivity(string text, bool showAsToast = false) => SendActivity(text,
        MessagePriority.Information,
        showAsToast: showAsToast);

    /// <summary>
    /// Returns the error value so callers can write "return SendErrorActivity(...)" and report and
    /// fail in one step; the same text becomes the ErrorData message.
    /// </summary>
    private Error<ErrorData> SendErrorActivity(string messageText, bool showAsToast = false)
    {
        SendActivity(messageText, 
            MessagePriority.Error, 
            showAsToast);

        return new ErrorData(messageText).AsError();
    }

    private void SendTraceActivity(string text, bool showAsToast = false) => SendActivity(text, 
        MessagePriority.Trace, 
        showAsToast);

    /// <summary>
    /// Always returns true. The message is sent first and the optional toast follows. Counting is
    /// skipped when PageService is null. Callers that pass no activity are counted under the enum's
    /// default value.
    /// </summary>
    private bool SendActivity(
        string messageText,
        MessagePriority priority = default,
        bool showAsToast = false, 
        WorkspaceActivityType activity = default)
    {
        AddMessageToEditorActivityMessage addActivity = new(messageText,
                priority);

        ControlMessenger.Send(addActivity);

        if (showAsToast) ShowToast(messageText);

        if (PageService != null)
        {
            // The first occurrence of a type inserts 1 and later ones increment, e.g. a third
            // ItemsMoved call stores 3.
            if (!PageService.ActivityTrackingDictionary.TryGetValue(activity, out int activityCount))
            {
                PageService.ActivityTrackingDictionary.Add(activity, 1);
            }
            else
            {
                PageService.ActivityTrackingDictionary[activity] = activityCount + 1;
            }
        }

        return true;
    }

    /// <summary>
    /// A basic refresh ignores id, isRemoval and dkSName and sends Guid.Empty with no name. A
    /// targeted refresh needs a non-empty id, and additions also need a name; removals may send a
    /// null name.
    /// </summary>
    private void SendRefreshDatakonfigInputsMessage(Guid? id, bool isRemoval, string dkSName = null, bool basicRefresh = false)
    {
        RefreshDatakonfigInputsMessage message;

        if (basicRefresh)
        {
            message = new RefreshDatakonfigInputsMessage(Guid.Empty,
            false,
            null,
            basicRefresh);

            ControlMessenger.Send(message);
        }
        else
        {
            if (id == null || id == Guid.Empty) return;
            if (!isRemoval && string.IsNullOrEmpty(dkSName)) return;

            message = new RefreshDatakonfigInputsMessage(id.Value,
            isRemoval,
            dkSName,
            basicRefresh);

            ControlMessenger.Send(message);
        }
    }

    #endregion

    #region Adding Items

    /// <summary>
    /// Builds per-item arguments that turn off centering, snapping, expansion, search updates and
    /// tracking, so those steps run once after the loop instead of once per item. AddToCache is
    /// passed through unchanged. The positions are passed through as-is, so the items are placed
    /// exactly where the caller says.
    /// </summary>
    public AddedItemsAggregate AddWorkspaceItems(
        IEnumerable<EditorItemAndPosition> itemsAndPositions,
        AddMultipleWorkspaceItemsArgs args)
    {
        AddWorkspaceItemArgs innerArgs = new()
        {
            AddToCache = args.AddToCache,
            CenterItemAroundMouse = false,
            EnableSnapping = false,
            ExpandContent = false,
            TrackActivity = false,
            UpdateSearch = false,
            UpdateSearchGrid = false
        };

        // Non-EditorWorkspaceItem entries are silently skipped by the inner overload.
        foreach (var (item, position) in itemsAndPositions)
        {
            AddWorkspaceItem(item, position.ToValueTuple(), innerArgs);
        }

        bool expandContent = args.ExpandContent;
        bool updateSearch = args.UpdateSearch;
        bool updateSearchGrid = args.UpdateSearchGrid;
        bool updateLayout = args.UpdateLayout;
        bool trackActivity = args.TrackActivity;

        // The batch steps run in this fixed order: layout, content expansion, search, search grid.
        // Tracking runs last, so the recorded activity follows the refreshed state.
        if (updateLayout) UpdateLayout();
        if (expandContent) ExpandContent();
        if (updateSearch) UpdateSearch();
        if (updateSearchGrid) UpdateSearchGridIfNecessary();

        // The aggregate is built from the input sequence, which is enumerated a second time here
        // after the loop above.
        AddedItemsAggregate result = AddedItemsAggregate.FromItems(itemsAndPositions);

        if (trackActivity)
        {
            TrackAddedItems(result, args.OriginAction);
        }        

        return result;
    }

    /// <summary>
    /// Converts the optional tuple to an optional Point. A null position stays null, which makes
    /// the core method fall back to the mouse position.
    /// </summary>
    public void AddWorkspaceItem(
        IEditorWorkspaceItem item,
        (double x, double y)? presetPosition,
        AddWorkspaceItemArgs args)
    {
        // Items that are not EditorWorkspaceItem return without any effect or error.
        if (item is not EditorWorkspaceItem editorWorkspaceItem) return;

        Point? positionPoint = presetPosition == null ?
            null :
            presetPosition.Value.ToPoint();

        bool centerAroundMouse = args.CenterItemAroundMouse;
        bool expandContent = args.ExpandContent;
        bool addToCache = args.AddToCache;
        bool enableSnapping = args.EnableSnapping;
        bool updateSearch = args.UpdateSearch;
        bool updateSearchGrid = args.UpdateSearchGrid;
        bool trackActivity = args.TrackActivity;

        AddWorkspaceItem(editorWorkspaceItem,
            presetPosition: positionPoint,
            centerItemAroundMouse: centerAroundMouse,
            expandContent: expandContent,
            addToCache: addToCache,
            enableSnapping: enableSnapping,
            updateSearch: updateSearch,
            updateSearchGrid: updateSearchGrid,
            trackActivity: trackActivity);
    }

    /// <summary>
    /// The defaults suit an interactive single add: centered on the mouse, snapped, cached, search
    /// refreshed and tracked; only content expansion is off by default.
    /// </summary>
    public void AddWorkspaceItem(
        IEditorWorkspaceItem item,
        (double xPosition, double yPosition)? presetPosition = null,
        bool centerItemAroundMouse = true,
        bool expandContent = false,
        bool addToCache = true,
        bool enableSnapping = true,
        bool updateSearch = true,
        bool updateSearchGridForPathFinding = true,
        bool trackActivity = true)
    {
        // Like the args-based overload, this ignores unsupported item types, whereas the core
        // overload throws on a null item.
        if (item is not EditorWorkspaceItem editorWorkspaceItem) return;
        Point? positionPoint = presetPosition == null ?
            null :
            presetPosition.Value.ToPoint();

        AddWorkspaceItem(editorWorkspaceItem,
            presetPosition: positionPoint,
            centerItemAroundMouse: centerItemAroundMouse,
            expandContent: expandContent,
            addToCache: addToCache,
            enableSnapping: enableSnapping,
            updateSearch: updateSearch,
            updateSearchGrid: updateSearchGridForPathFinding,
            trackActivity: trackActivity
            );
    }

    /// <summary>
    /// Core add step that the other item overloads lead to. A null item throws
    /// ArgumentNullException. Without a preset position, the mouse position relative to ContentGrid
    /// at the moment of the call is used.
    /// </summary>
    public void AddWorkspaceItem(
        EditorWorkspaceItem item,
        Point? presetPosition = null,
        bool centerItemAroundMouse = true,
        bool expandContent = false,
        bool addToCache = true,
        bool enableSnapping = true,
        bool updateSearch = true,
        bool updateSearchGrid = true,
        bool trackActivity = true
        )
    {
        ArgumentNullException.ThrowIfNull(item, nameof(item));

        Point positionPoint = presetPosition ?? Mouse.GetPosition(ContentGrid);

        // The item is registered in the page layer only when a layer with an Elements list is
        // selected. Its display name falls back from GetDisplayName() to Name and then to the
        // workspace type.
        if (SelectedPageLayer?.Elements != null)
        {
            SelectedPageLayer.Elements.Add(item.ID);

            WorkspaceItemInfo itemInfo = new()
            {
                ItemId = item.ID,
                ItemType = GetWorkspaceItemType(item),
                ItemName = item.GetDisplayName() ?? item.Name ?? item.GetWorkspaceType()
            };

            SelectedPageLayer.ElementInfos.Add(itemInfo);
        }

        // Text and image annotations go onto AnnotationGrid; every other item goes onto
        // ContentGrid.
        if (item is TextAnnotationItem || item is ImageAnnotationItem)
            AnnotationGrid.Children.Add(item);
        else
            ContentGrid.Children.Add(item);

        if (item is IIOElementContainer ioElementContainer)
        {
            // IO containers get an empty collection here, so connection lines can be attached to
            // them later.
            _EditorItemLines.Add(ioElementContainer, []);
        }

        // Handlers are attached before positioning. UpdateItemPosition returns the position after
        // centering and snapping, and that adjusted position is what gets cached rather than the
        // requested point.
        AddItemHandler(item);
        Point actualWorkspacePosition = UpdateItemPosition(item, positionPoint, centerItemAroundMouse, enableSnapping);

        if (addToCache) EditorItemCacheManager.AddWorkspaceItem(item, actualWorkspacePosition);

        if (expandContent) ExpandContent();
        if (updateSearch) UpdateSearch();
        if (updateSearchGrid) UpdateSearchGridIfNecessary();

        if (trackActivity) TrackAddedItem(item);
    }

    /// <summary>
    /// Subscribes by implemented interface. One item may match several checks and then receives
    /// every matching subscription.
    /// </summary>
    private void AddItemHandler(EditorItemBase item)
    {
        item.ItemMessage += Item_ItemMessage;

        if (item is IDraggableContainer draggableItem)
        {
            AddDraggableItemHandler(draggableItem);
        }

        if (item is IIOElementContainer ioHolder)
        {
            ioHolder.IOElementSelected += IOElementHolder_IOElementSelected;
            ioHolder.IOElementMouseEnter += IOElementHolder_IOElementMouseEnter;
            ioHolder.IOElementMouseLeave += IOElementHolder_IOElementMouseLeave;
        }

        if (item is IAnnotationItem annotationItem)
        {
            annotationItem.TextChanged += AnnotationItem_TextChanged;
            annotationItem.DimensionsChanged += AnnotationItem_DimensionsChanged;
        }

        if (item is IChangeDKValue dkValueChangeItem)
        {
            dkValueChangeItem.ChangeDatakonfig += ChangeDKValueItem_ChangeDatakonfig;
        }

        if (item is IInspectDKChanges dkChangeInspector)
        {
            dkChangeInspector.InspectDatakonfigChanges += InspectDKChangesItem_InspectDatakonfigChanges;
        }
    }

    /// <summary>
    /// Messages raised by any item are shown to the user as toasts.
    /// </summary>
    private void Item_ItemMessage(object sender, ItemMessageEventArgs e)
    {
        ShowToast(e.Message);
    }

    private void InspectDKChangesItem_InspectDatakonfigChanges(object sender, InspectDatakonfigChangesEventArgs e)
    {
        if (SiMonCache == null) return;
    }

    private void ChangeDKValueItem_ChangeDatakonfig(object sender, DatakonfigChangeEventArgs e)
    {
        if (SiMonCache == null) return;
    }

    /// <summary>
    /// Only text and image annotations update cached dimensions; other senders are ignored.
    /// </summary>
    private void AnnotationItem_DimensionsChanged(object sender, (double Width, double Height) e)
    {
        if (sender is TextAnnotationItem textItem)
            EditorItemCacheManager.UpdateAnnotationDimensions(textItem, e.Height, e.Width);
        else if (sender is ImageAnnotationItem imageItem)
            EditorItemCacheManager.UpdateAnnotationDimensions(imageItem, e.Height, e.Width);
    }

    /// <summary>
    /// Only text annotations push their new text to the cache.
    /// </summary>
    private void AnnotationItem_TextChanged(object sender, string newText)
    {
        if (sender is not TextAnnotationItem textItem) return;

        EditorItemCacheManager.UpdateAnnotationText(textItem, newText);
    }

    #endregion

    #region Adding Connections

    /// <summary>
    /// Public entry point. It delegates with the given path properties, converts a
    /// Success&lt;IOConnection&gt; into an IIOConnection result and passes errors through
    /// unchanged.
    /// </summary>
    public async Task<AddConnectionResult> TryAddConnection(
        IIOElement iio1,
        IIOElement iio2,
        ExtendedEditorPathProperties pathProperties,
        AddConnectionArgs args)
    {
        bool trackActivity = args.TrackActivity;

        var addResult = await TryAddConnection(iio1, iio2, pathProperties, trackActivity);

        if (addResult.TryPickT0(out var success, out var error))
        {
            IIOConnection castedResult = success.Value;
            return castedResult.AsSuccess();
        }
        else
        {
            return error;
        }
    }

    /// <summary>
    /// Same as the overload above, but passes null path properties.
    /// </summary>
    public async Task<AddConnectionResult> TryAddConnection(
        IIOElement iio1,
        IIOElement iio2,
        AddConnectionArgs args)
    {
        bool trackActivity = args.TrackActivity;

        var addResult = await TryAddConnection(iio1, iio2, null, trackActivity);

        if (addResult.TryPickT0(out var success, out var error))
        {
            IIOConnection castedResult = success.Value;
            return castedResult.AsSuccess();
        }
        else
        {
            return error;
        }
    }

    /// <summary>
    /// Rejects IO elements that are not the concrete IOElement type, with a separate message for
    /// each argument.
    /// </summary>
    private async Task<
            OneOf<Success<IOConnection>, Error<ErrorData>>
        > TryAddConnection(
        IIOElement iio1,
        IIOElement iio2,
        ExtendedEditorPathProperties pathProperties = null,
        bool trackActivity = true)
    {
        if (iio1 is not IOElement io1) return new ErrorData("Unsupported io type for io 1").AsError();
        if (iio2 is not IOElement io2) return new ErrorData("Unsupported io type for io 2").AsError();

        return await TryAddConnection(io1, io2, pathProperties, trackActivity);
    }

    /// <summary>
    /// Checks run in this order: creation errors (null argument, same IO type), duplicate
    /// connection, input already connected, then fixed-value input. Only then is the connection
    /// added and a DataKonfigItem refresh requested. The method never truly awaits anything.
    /// </summary>
    private async Task<
            OneOf<Success<IOConnection>, Error<ErrorData>>
        > TryAddConnection(
        IOElement io1,
        IOElement io2,
        ExtendedEditorPathProperties pathProperties = null,
        bool trackActivity = true)
    {
        // CreateConnection returns a union: T0 is the connection, T1 a null-argument error and T2
        // a same-type error; its Input and Output properties are used below.
        var result = IOConnection.CreateConnection(io1, io2, pathProperties);
        if (result.TryPickT1(out var nullArgumentError, out var rest))
            return new ErrorData($"One of the arguments was null: {nullArgumentError.ArgumentName}").AsError();

        if (result.IsT2)
            return new ErrorData("IO elements are the same type").AsError();

        // Any other outcome that is not a connection is reported as "Invalid result".
        var success = result.TryPickT0(out var connection, out var _);

        if (!success)
            return new ErrorData("Invalid result").AsError();

        // Check if the connection already exists:
        if (DoesConnectionExist(connection))
        {
            // Duplicate connections are reported as a logged error activity, unlike the creation
            // errors above.
            return SendErrorActivity("Connection already exists");
        }

        // Check if there is any existing connection to the input element
        IOElement input = connection.Input;
        // An input may hold at most one connection, so any existing one rejects the new
        // connection.
        List<Tuple<IOConnection, EditorLine>> inputConnections = GetConnectionsIfExist(input);

        if (inputConnections.Count > 0)
        {
            return SendErrorActivity("Input already has a connection, cannot add connection");
        }

        // Inputs set to a fixed value cannot be connected.
        if (input.MetaValueInputType == MetaValueInputType.FixValue)
        {
            return SendErrorActivity("Input has been set to a fixed value, cannot add connection");
        }

        ExtendedEditorPathProperties extendedData = connection.ExtendedConnectionData;
        // The workspace's smart-line setting is written into the connection's data before
        // AddConnection, so the cached extended data includes it.
        extendedData.UsesSmartLines = UseSmartLines;

        // Add everything:
        AddConnection(connection, addToCache: true, trackActivity: trackActivity);

        // Refresh DK Inputs if any DataKonfigItem is involved:
        IIOElementContainer container = connection.Input.IOParent;

        // Only a DataKonfigItem on the input side triggers a refresh. If its DataKonfigSName is
        // null, the refresh is dropped because additions require a name.
        if (container is DataKonfigItem dkItem)
            SendRefreshDatakonfigInputsMessage(dkItem.ID, false, dkItem.Data?.DataKonfigSName);

        await Task.CompletedTask;

        return connection.AsSuccess();
    }

    /// <summary>
    /// OfType silently drops connections that are not IOConnection, and activity tracking is always
    /// off for this batch.
    /// </summary>
    public void AddConnections(IEnumerable<IIOConnection> connections,
        AddMultipleConnectionsArgs args)
    {
        bool addToCache = args.AddToCache;

        IEnumerable<IOConnection> castedConnections
            = connections.OfType<IOConnection>();

        AddConnections(castedConnections, addToCache);
    }

    private void AddConnections(IEnumerable<IOConnection> connections, bool addToCache = true)
    {
        foreach (var connection in connections)
        {
            // Each connection is added untracked; no aggregate activity is sent for the batch.
            AddConnection(connection, addToCache, trackActivity: false);
        }
    }

    public void AddConnection(IIOConnection connection, AddConnectionArgs args)
    {
        bool addToCache = args.AddToCache;
        bool trackActivity = args.TrackActivity;

        // This direct cast throws InvalidCastException for other IIOConnection implementations,
        // whereas the batch overload filters them out instead.
        IOConnection castedConnection = (IOConnection)connection;

        AddConnection(castedConnection, addToCache, trackActivity);
    }

    public void AddConnection(IIOConnection connection, IConnectionEditorItem line, AddConnectionArgs args)
    {
        bool addToCache = args.AddToCache;
        bool trackActivity = args.TrackActivity;

        // Direct casts here also throw if the connection or line is not the concrete type.
        AddConnection((IOConnection)connection,
            (EditorLine)line,
            addToCache,
            trackActivity);
    }

    private void AddConnection(
        IOConnection connection,
        bool addToCache = true,
        bool trackActivity = true
        )
    {
        // Builds the line without path finding, then registers it through the overload below.
        EditorLine line = CreateLineWithoutPathFinding(connection);

        AddConnection(connection,
            line,
            addToCache,
            trackActivity);
    }

    private void AddConnection(
        IOConnection connection,
        EditorLine line,
        bool addToCache = true,
        bool trackActivity = true
        )
    {
        // A null line aborts before anything is registered, cached or shown.
        if (line == null) return;

        // The connection is the key in _LineDictionary, and the line is then registered with both
        // parent items.
        _LineDictionary.Add(connection, line);

        var input = connection.Input.GetParent();
        var output = connection.Output.GetParent();

        AddConnection(input, line);
        AddConnection(output, line);

        // The connection is cached first and its extended path data after it, as a separate entry.
        if (addToCache)
        {
            EditorItemCacheManager.AddConnection(connection);
            EditorItemCacheManager.AddOrUpdateExtendedConnectionData(connection, connection.ExtendedConnectionData);
        }

        // The line becomes visible only after it is registered and cached, and tracking runs last.
        LineContainer.Children.Add(line);

        if (trackActivity) TrackAddedConnection(connection);
    }

    #endregion
}
