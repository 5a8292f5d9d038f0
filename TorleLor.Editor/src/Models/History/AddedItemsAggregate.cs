/*
 * Groups added items with the connections that came with them. FromItems builds entries without
 * connections. The Combine extension then rebuilds the aggregate, attaching each item's
 * connections from a dictionary and adding entries for workspace items that appear only there.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

using System;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Editor.Models.History
{
    public record AddedItemsAggregate
    {
        private readonly List<AddedItemData> m_results = new List<AddedItemData>();

        public AddedItemsAggregate(IEnumerable<AddedItemData> results)
        {
            // The sequence is enumerated once here, so the lazy Select from FromItems runs at this
            // point.
            Results.AddRange(results);
        }

        public static AddedItemsAggregate FromItems(IEnumerable<EditorItemAndPosition> itemsAndPositions)
        {
            var data = itemsAndPositions
                .Select(x => new AddedItemData(x));

            return new AddedItemsAggregate(data);
        }

        #region Properties

        public List<AddedItemData> Results => m_results;

        public IEnumerable<EditorItemAndPosition> Items => Results.Select(x => x.Item);

        public IEnumerable<IIOConnection> Connections => Results.SelectMany(x => x.AddedConnections);

        /// <summary>
        /// Counts items plus connections; for 2 items where one carries 3 connections, the total is
        /// 5.
        /// </summary>
        public int TotalItems => Items.Count() + Connections.Count();

        #endregion
    }

    public static class AddedItemsAggregateExtensions
    {
        /// <summary>
        /// Combines items with their connections
        /// </summary>
        public static AddedItemsAggregate Combine(this AddedItemsAggregate aggregate, Dictionary<IEditorItem, List<IIOConnection>> connectionsForItems)
        {
            var newData = new List<AddedItemData>();
            var finishedItems = new HashSet<IEditorWorkspaceItem>();

            // Each existing item gets its connections from the dictionary when present, or an
            // empty list otherwise. The item is noted so that the second loop skips it.
            foreach (var itemAndPos in aggregate.Items)
            {
                var item = itemAndPos.Item;

                if (connectionsForItems.TryGetValue(item, out var connections))
                    newData.Add(new AddedItemData(itemAndPos, connections));
                else
                    newData.Add(new AddedItemData(itemAndPos));

                finishedItems.Add(item);
            }

            // Connections that are not already included in an aggregate item
            foreach (var (conItem, connections) in connectionsForItems)
            {
                // Keys that are not workspace items can't become an entry, so their connections
                // are dropped from the result.
                if (conItem is not IEditorWorkspaceItem refItem)
                    continue;

                if (finishedItems.Contains(conItem))
                    continue;

                newData.Add(new AddedItemData(new EditorItemAndPosition(refItem), connections));
            }

            return new AddedItemsAggregate(newData);
        }
    }
}
