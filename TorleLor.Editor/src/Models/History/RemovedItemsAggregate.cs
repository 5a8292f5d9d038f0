/*
 * Bundles the data of removed items and exposes flattened views of the removed items, their
 * removed connections and a combined count. Every view is a LINQ query recomputed from the list on
 * each access.
 */
using TorleLor.Editor.Interfaces;
using System.Diagnostics;


namespace TorleLor.Editor.Models.History
{
    public record RemovedItemsAggregate
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly List<RemovedItemData> results = new List<RemovedItemData>();

        public RemovedItemsAggregate(List<RemovedItemData> results)
        {
            // Copies the entries into the list this record owns, so later changes to the caller's
            // list do not affect it.
            Results.AddRange(results);
        }

        public List<RemovedItemData> Results => results;


        public IEnumerable<EditorItemAndPosition> Items => Results.Select(x => x.Item);
        public IEnumerable<IIOConnection> Connections => Results.SelectMany(x => x.RemovedConnections);
        /// <summary>
        /// Both sequences are counted on each call. For example, two items with one and two
        /// connections give 2 + 3 = 5.
        /// </summary>
        public int TotalItems => Items.Count() + Connections.Count();
    }
}
