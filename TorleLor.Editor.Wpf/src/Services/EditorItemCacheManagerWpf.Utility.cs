/*
 * Answers connection questions from the cached connection records alone. An IO element's ID is
 * matched against the input or the output side, depending on its element type.
 * GetParentIDsOfConnectedElement follows each matching connection to the IO at its other end and
 * collects that IO's parent ID from the IO collection.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using OneOf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        #region Query

        /// <summary>
        /// Does this io element have any associated connection
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool HasConnection(IOElement item)
        {
            var ioID = item.ID;

            // Only the side that matches the element type is searched, and an element of any other
            // type counts as unconnected. The whole collection is scanned on each call.
            return item.IOElementType switch
            {
                IOElementType.Input => ConnectionData.Any(x => x.Value.InputID == ioID),
                IOElementType.Output => ConnectionData.Any(x => x.Value.OutputID == ioID),
                _ => false,
            };
        }

        /// <summary>
        /// Get the parent IDs of all io elements connected to this io element
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public List<Guid>? GetParentIDsOfConnectedElement(IOElement? item)
        {
            // A null element or a null collection gives null instead of an empty list.
            if (item == null || ConnectionData == null) return null;

            var ioID = item.ID;

            var returnList = new List<Guid>();

            switch (item.IOElementType)
            {
                case IOElementType.Input:
                    {
                        var query = ConnectionData.Where(x => x.Value.InputID == ioID);

                        // No matching connection also gives null. An empty list results only when
                        // connections exist but none of their counterparts is in IOData.
                        if (!query.Any()) return null;

                        foreach (var connection in query)
                        {
                            var outGuid = connection.Value.OutputID;

                            // Connections whose other end is not cached are skipped.
                            if (!IOData.TryGetValue(outGuid, out var counterpartItem)) continue;

                            var outParentGuid = counterpartItem.ParentID;

                            // The list is not deduplicated, so two connections to IOs of the same
                            // parent add that parent twice.
                            returnList.Add(outParentGuid);
                        }

                        return returnList;
                    }
                case IOElementType.Output:
                    {
                        var query = ConnectionData.Where(x => x.Value.OutputID == ioID);

                        if (!query.Any()) return null;

                        foreach (var connection in query)
                        {
                            var inGuid = connection.Value.InputID;

                            if (!IOData.TryGetValue(inGuid, out var counterpartItem)) continue;

                            var inParentGuid = counterpartItem.ParentID;

                            returnList.Add(inParentGuid);
                        }

                        return returnList;
                    }
                default:
                    // Element types other than input and output give null.
                    return null;
            }
        }
        #endregion
    }
}
