/*
 * Turns editor workspace changes into undo history entries: each method wraps the changed items,
 * connections or movement in a matching history record and passes it to
 * IEditorWorkspaceHistory.Add. Single-item overloads are chosen by the item's interface type, so
 * macro, data configuration and annotation items each get their own record class. The bulk add and
 * remove methods pick the record class from an origin enum and record nothing for origins they do
 * not list. The paste and movement methods also return the record they passed to Add.
 */
using SiMon_Common.Models;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Editor.Models.History;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Editor.Interfaces;

public static class EditorWorkspaceHistoryExtensions
{

    #region add

    /// <summary>
    /// Each single-item method adds exactly one history entry, built from the item reference it
    /// receives.
    /// </summary>
    public static void TrackAddedItem(this IEditorWorkspaceHistory history, IMacroEditorItem item)
    {
        AddedMacroItem trackedItem = new(item);

        history.Add(trackedItem);
    }

    public static void TrackAddedItem(this IEditorWorkspaceHistory history, IDataKonfigEditorItem item)
    {
        AddedDataKonfigItem trackedItem = new(item);

        history.Add(trackedItem);
    }

    public static void TrackAddedItem(this IEditorWorkspaceHistory history, ITextAnnotationEditorItem item)
    {
        AddedAnnotation trackedItem = new(item);

        history.Add(trackedItem);
    }

    public static void TrackAddedConnection(this IEditorWorkspaceHistory history, IIOConnection item)
    {
        AddedConnection trackedItem = new(item);

        history.Add(trackedItem);
    }

    /// <summary>
    /// Only Restore and Initialisation map to a record. Any other origin value yields null, so the
    /// call leaves history unchanged. Items and connections are handed on as sequences read from
    /// the aggregate; nothing here copies them.
    /// </summary>
    public static void TrackAddedItems(this IEditorWorkspaceHistory history, AddedItemsAggregate addedItems, AddMultipleItemsOriginAction origin)
    {
        IEnumerable<EditorItemAndPosition> items = addedItems.Items;
        IEnumerable<IIOConnection> connections = addedItems.Connections;

        AddedMultipleItems? trackedItem =  origin switch
        {
            AddMultipleItemsOriginAction.Restore        => new AddedMultipleItemsDuringRestore(items, connections),
            AddMultipleItemsOriginAction.Initialisation => new AddedMultipleItemsDuringInitialisation(items, connections),
            _ => null,
        };

        if (trackedItem is not null)
            history.Add(trackedItem);
    }

    #endregion

    #region remove

    /// <summary>
    /// removedConnections is optional and reaches the record as given, null included, so the record
    /// also holds the connections removed along with the item.
    /// </summary>
    public static void TrackRemovedItem(this IEditorWorkspaceHistory history, IMacroEditorItem item, List<IIOConnection>? removedConnections = null)
    {
        RemovedMacroItem trackedItem = new(item, removedConnections);

        history.Add(trackedItem);
    }

    public static void TrackRemovedItem(this IEditorWorkspaceHistory history, IDataKonfigEditorItem item, List<IIOConnection>? removedConnections = null)
    {
        RemovedDataKonfigItem trackedItem = new(item, removedConnections);

        history.Add(trackedItem);
    }

    /// <summary>
    /// Annotations are removed without any connection list, unlike the macro and data configuration
    /// overloads.
    /// </summary>
    public static void TrackRemovedItem(this IEditorWorkspaceHistory history, ITextAnnotationEditorItem item)
    {
        RemovedAnnotation trackedItem = new(item);

        history.Add(trackedItem);
    }

    /// <summary>
    /// Removing one connection and removing many both produce a RemovedConnections record, through
    /// different constructors.
    /// </summary>
    public static void TrackRemovedConnection(this IEditorWorkspaceHistory history, IIOConnection item)
    {
        RemovedConnections trackedItem = new(item);

        history.Add(trackedItem);
    }

    public static void TrackRemovedConnections(this IEditorWorkspaceHistory history, IEnumerable<IIOConnection> items)
    {
        RemovedConnections trackedItem = new(items);

        history.Add(trackedItem);
    }

    /// <summary>
    /// Only MultiSelection and Clear produce a record; any other origin adds nothing.
    /// </summary>
    public static void TrackRemovedItems(this IEditorWorkspaceHistory history, RemovedItemsAggregate removedItems, RemoveMultipleItemsOriginAction origin)
    {
        IEnumerable<EditorItemAndPosition> items = removedItems.Items;
        IEnumerable<IIOConnection> connections = removedItems.Connections;

        RemovedMultipleItems? trackedItem = origin switch
        {
            RemoveMultipleItemsOriginAction.MultiSelection  => new RemovedMultipleItemsInSelection(items, connections),
            RemoveMultipleItemsOriginAction.Clear           => new RemovedMultipleItemsByClearingAll(items, connections),
            _ => null,
        };

        if (trackedItem is not null)
            history.Add(trackedItem);
    }

    /// <summary>
    /// Merges several removal aggregates into one erase entry. Items from every aggregate are
    /// flattened, and their connections are joined with the separate removedConnections list. For
    /// example, aggregates holding 2 and 3 connections plus a list of 1 give a record built from 6
    /// connections.
    /// </summary>
    public static void TrackErasedItems(this IEditorWorkspaceHistory history, List<RemovedItemsAggregate> removedItems, List<IIOConnection> removedConnections)
    {
        IEnumerable<EditorItemAndPosition> items = removedItems.SelectMany(x => x.Items);
        // SelectMany and Concat are lazy, so the source lists are read each time the sequence is
        // enumerated, not here.
        IEnumerable<IIOConnection> allConnections = removedItems.SelectMany(x => x.Connections).Concat(removedConnections);

        RemovedMultipleItemsByErasing trackedItem = new (items, allConnections);

        history.Add(trackedItem);
    }

    #endregion

    #region copy and cut paste

    /// <summary>
    /// A copy-paste records only the added side, because nothing was removed.
    /// </summary>
    public static CopyAndPaste TrackCopyAndPaste(this IEditorWorkspaceHistory history, AddedItemsAggregate addedItems)
    {
        IEnumerable<EditorItemAndPosition> items = addedItems.Items;
        IEnumerable<IIOConnection> connections = addedItems.Connections;

        CopyAndPaste trackedItem = new (items, connections);

        history.Add(trackedItem);

        return trackedItem;
    }

    /// <summary>
    /// Added and removed items go into one record, so a cut-and-paste is a single history entry.
    /// </summary>
    public static CutAndPaste TrackCutAndPaste(this IEditorWorkspaceHistory history, AddedItemsAggregate addedItems, RemovedItemsAggregate removedItems)
    {
        IEnumerable<EditorItemAndPosition> addedMacroItems = addedItems.Items;
        IEnumerable<IIOConnection> addedIOConnections = addedItems.Connections;
        IEnumerable<EditorItemAndPosition> removedMacroItems = removedItems.Items;
        IEnumerable<IIOConnection> removedIOConnections = removedItems.Connections;

        CutAndPaste trackedItem = new (addedMacroItems, addedIOConnections, removedMacroItems, removedIOConnections);

        history.Add(trackedItem);

        return trackedItem;
    }

    #endregion

    #region movements

    public static MovedEditorItems TrackMovement(this IEditorWorkspaceHistory history, IEditorWorkspaceItem item, Vector2D movement)
    {
        // The movement vector is set through the initializer, after the constructor has run.
        MovedEditorItems trackedItem = new (item)
        {
            MovementVector = movement
        };

        history.Add(trackedItem);

        return trackedItem;
    }

    /// <summary>
    /// One vector applies to the whole group: three items moved by (10, 0) share that single vector
    /// in one record.
    /// </summary>
    public static MovedEditorItems TrackMovement(this IEditorWorkspaceHistory history, IEnumerable<IEditorWorkspaceItem> items, Vector2D movement)
    {
        MovedEditorItems trackedItem = new(items)
        {
            MovementVector = movement
        };

        history.Add(trackedItem);

        return trackedItem;
    }

    #endregion

}
