using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        /// <summary>
        /// Try to get the data item form cache by a <see cref="DataKonfigItem"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private DataKonfigItemData GetData(DataKonfigItem item)
        {
            // An empty ID is refused before the lookup so it is reported as a bad item, not as a
            // missing entry.
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            // A missing key and a stored null value throw the same exception, so callers always
            // get a non-null entry.
            if (!DataKonfigData.TryGetValue(id, out var data) || data == null) throw new ArgumentException($"Could not find data for {nameof(DataKonfigItem)} {id}");

            return data;
        }

        /// <summary>
        /// Try to get the data item from cache by a <see cref="IOElement"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private IOItemData GetData(IOElement item)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            // Every IO update goes through this lookup and throws if the IO was never added to
            // IOData.
            if (!IOData.TryGetValue(id, out var data) || data == null) throw new ArgumentException($"Could not find data for {nameof(IOElement)} {id}");

            return data;
        }

        /// <summary>
        /// Try to get the data item from cache by a <see cref="TextAnnotationItem"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private AnnotationItemData GetData(TextAnnotationItem item)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            // Text and image notes are both looked up in AnnotationData, so either kind matches
            // this ID.
            if (!AnnotationData.TryGetValue(id, out var data) || data == null) throw new ArgumentException($"Could not find data for {nameof(AnnotationItemData)} {id}");

            return data;
        }

        /// <summary>
        /// Try to get the data item from cache by a <see cref="ImageAnnotationItem"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private AnnotationItemData GetData(ImageAnnotationItem item)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            if (!AnnotationData.TryGetValue(id, out var data) || data == null) throw new ArgumentException($"Could not find data for {nameof(AnnotationItemData)} {id}");

            return data;
        }

        /// <summary>
        /// Try to get the connection data item from cache by a <see cref="IOConnection"/>
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private ConnectionItemData GetData(IOConnection item)
        {
            var id = item.ID;
            if (id == Guid.Empty) throw new ArgumentException($"ID was null");

            // Used for plain connection data only; extended data is looked up through
            // TryGetExtendedData.
            if (!ConnectionData.TryGetValue(id, out var data) || data == null) throw new ArgumentException($"Could not find data for {nameof(ConnectionItemData)} {id}");

            return data;
        }

        /// <summary>
        /// Try to get the extended connection data item from cache by a <see cref="IOConnection"/>
        /// </summary>
        /// <param name="item"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        private bool TryGetExtendedData(IOConnection item, [NotNullWhen(true)] out ExtendedConnectionItemData? data)
        {
            // Set so the out value is null on every path, as [NotNullWhen(true)] promises when
            // false is returned.
            data = null;

            var id = item.ID;

            // Unlike the GetData lookups, an empty ID is not rejected here; it only gives no
            // match.
            return TryGetExtendedData(id, out data);
        }
    }
}
