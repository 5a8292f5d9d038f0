/*
 * Pairs an added item and its position with the connections added alongside it.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;

using System.Collections.Generic;

namespace TorleLor.Editor.Models.History
{
    public record AddedItemData
    {
        private readonly EditorItemAndPosition m_item;
        private readonly List<IIOConnection> m_addedConnections = new List<IIOConnection>();

        public AddedItemData(EditorItemAndPosition item, List<IIOConnection> addedConnections = null)
        {
            m_item = item;

            // A null list leaves AddedConnections empty. Entries are copied into the record's own
            // list, so later changes to the caller's list don't show here.
            if (addedConnections != null)
                AddedConnections.AddRange(addedConnections);
        }

        public EditorItemAndPosition Item => m_item;

        public List<IIOConnection> AddedConnections => m_addedConnections;
    }
}
