/*
 * Removes cached records for editor items and connections. When a workspace item holds IO
 * elements, its inputs and outputs are removed first. The item's own record is then dropped from
 * the collection that matches its type, with notifications after each step. A connection is
 * removed together with its extended path data. An empty ID ends either method without changes or
 * notifications.
 */
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        /// <summary>
        /// Remove item from cache based on type of editor item. This 
        /// removes all ios and connections depending on this item
        /// </summary>
        /// <param name="item"></param>
        public void RemoveWorkspaceItem(EditorWorkspaceItem item)
        {
            var id = item.ID;
            // A control without an ID cannot have been stored by the add methods, which reject
            // empty IDs, so nothing is removed or announced.
            if (id == Guid.Empty) return;

            if (item is IIOElementContainer container)
            {
                var inputs = container.GetInputs();
                var outputs = container.GetOutputs();

                // Inputs and outputs are gathered into one list of IDs, and empty IDs are dropped
                // so that only keys that could exist are passed on.
                var elementsToRemove = inputs.Concat(outputs).Select(x => x.ID).Where(x => x != Guid.Empty).ToList();

                if (elementsToRemove.Count > 0)
                {
                    // The IOs are removed even while connections still refer to them.
                    RemoveIO(elementsToRemove);
                }

                // These notifications fire even when the item had no IOs to remove.
                NotifyPropertyChanged(nameof(IOData));
                NotifyContentUpdated();
            }

            if (item is DataKonfigItem)
            {
                DataKonfigData.Remove(id);

                NotifyPropertyChanged(nameof(DataKonfigData));
                NotifyContentUpdated();
            }
            else if (item is IMacroEditorItem || item is MissingMacroItem)
            {
                // Generation creates MissingMacroItem placeholders from macro records, so a
                // placeholder's record is removed from MacroData as well.
                MacroData.Remove(id);

                NotifyPropertyChanged(nameof(MacroData));
                NotifyContentUpdated();
            }
            else if (item is TextAnnotationItem || item is ImageAnnotationItem)
            {
                AnnotationData.Remove(id);

                NotifyPropertyChanged(nameof(AnnotationData));
                NotifyContentUpdated();
            }
        }

        /// <summary>
        /// Remove the connection from the cache.
        /// </summary>
        /// <param name="connection"></param>
        public void RemoveConnection(IOConnection connection)
        {
            var connectionID = connection.ID;

            if (connectionID == Guid.Empty) return;

            // Both collections use the connection ID as key, so the path data is dropped together
            // with the connection.
            ConnectionData.Remove(connectionID);
            ExtendedConnectionData.Remove(connectionID);

            NotifyPropertyChanged(nameof(ConnectionData));
            NotifyPropertyChanged(nameof(ExtendedConnectionData));
            NotifyContentUpdated();
        }
    }
}
