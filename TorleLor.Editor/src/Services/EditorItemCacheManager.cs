/*
 * Wraps a shared EditorItemCache and reads and changes its six Guid-keyed dictionaries of macro,
 * IO, connection, extended connection, data config and annotation entries. Lookups go through Try
 * methods that return false on an empty Guid or a missing key. IOs are resolved to their parent by
 * ParentID, checking macros first and then data config items. Most changes are followed by
 * NotifyPropertyChanged or NotifyContentUpdated on the cache, but RemoveAllItems raises nothing.
 * The macro update methods find the cached MacroItemData by the item's ID, throwing when it is
 * absent, change it and then signal a content update.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


using SiMon_Classes;

using SiMon_Common;
using SiMon_Common.Models;

using TorleLor.Contracts;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Shared;

namespace TorleLor.Editor.Services;

public class EditorItemCacheManager
{
	/// <summary>
	/// Every member here reads and changes this instance, so other holders of the same cache see
	/// each change.
	/// </summary>
	public EditorItemCache EditorItemCache { get; }

	public EditorItemCacheManager(EditorItemCache editorItemCache)
	{
		EditorItemCache = editorItemCache;
	}

    /// <summary>
    /// These properties forward to the cache's live dictionaries, so edits made here go straight
    /// into the shared cache.
    /// </summary>
    protected Dictionary<Guid, MacroItemData> MacroData => EditorItemCache.MacroData;
    protected Dictionary<Guid, IOItemData> IOData => EditorItemCache.IOData;
    protected Dictionary<Guid, ConnectionItemData> ConnectionData => EditorItemCache.ConnectionData;
    protected Dictionary<Guid, ExtendedConnectionItemData> ExtendedConnectionData => EditorItemCache.ExtendedConnectionData;
    protected Dictionary<Guid, DataKonfigItemData> DataKonfigData => EditorItemCache.DataKonfigData;
    protected Dictionary<Guid, AnnotationItemData> AnnotationData => EditorItemCache.AnnotationData;

    protected internal void NotifyPropertyChanged(string propertyName) => EditorItemCache.NotifyPropertyChanged(propertyName);
    protected internal void NotifyContentUpdated() => EditorItemCache.NotifyContentUpdated();

    /// <summary>
    /// AddIO either returns data or throws, so one duplicate or unparented IO aborts the loop, and
    /// the IOs before it stay added.
    /// </summary>
    protected internal List<IOItemData> AddIOs(IEnumerable<IIOElement> ios)
    {
        var datas = new List<IOItemData>();
        foreach (var io in ios)
        {
            var data = AddIO(io);
            if (data is not null)
            {
                datas.Add(data);
            }

        }

        return datas;
    }

    /// <summary>
    /// All checks run before the Add call, so a failing IO leaves the dictionary unchanged; a
    /// duplicate ID, a missing parent or a null IOName each throw ArgumentException.
    /// </summary>
    protected internal IOItemData? AddIO(IIOElement io)
    {
        var id = io.ID;
        if (!IOData.ContainsKey(id))
        {
            var parent = io.GetParent();
            var ioName = io.IOName;

            if (parent == null)
                throw new ArgumentException("parent was null");
            if (ioName == null)
                throw new ArgumentException("ioName was null");

            var data = new IOItemData(io);
            IOData.Add(io.ID, data);
            NotifyPropertyChanged(nameof(IOData));
            return data;
        }
        else
        {
            throw new ArgumentException("Key for IO already exists in dictionary");
        }
    }

    /// <summary>
    /// string.Equals compares ordinally, and a null sName matches only macros whose
    /// MacroTemplateSName is also null.
    /// </summary>
    protected internal List<MacroItemData> GetMacroInstances(clsMacroVorlage template)
    {
        var templateSName = template.sName;
        return MacroData.Select(x => x.Value).Where(x =>
        {
            return string.Equals(x.MacroTemplateSName, templateSName);
        }).ToList();
    }

    protected internal bool TryGetMacroItem(Guid itemID, [MaybeNullWhen(false)] out MacroItemData macroItem)
    {
        return MacroData.TryGetValue(itemID, out macroItem);
    }

    protected internal bool TryGetDataKonfigItem(Guid itemID, [MaybeNullWhen(false)] out DataKonfigItemData dkItem)
    {
        return DataKonfigData.TryGetValue(itemID, out dkItem);
    }

    /// <summary>
    /// Macros are searched before data config items, so a Guid present in both would resolve to the
    /// macro.
    /// </summary>
    protected internal bool TryGetDataItem(Guid itemID, [MaybeNullWhen(false)] out DataItemBase dataItem)
    {
        if (TryGetMacroItem(itemID, out var macroItem) && macroItem is not null)
        {
            dataItem = macroItem;
            return true;
        }
        else if (TryGetDataKonfigItem(itemID, out var dkItem) && dkItem is not null)
        {
            dataItem = dkItem;
            return true;
        }
        else
        {
            dataItem = null;
            return false;
        }
    }

    /// <summary>
    /// io is set to null first so the out value is defined on the early return for an empty Guid.
    /// </summary>
    protected internal bool TryGetIOForIOID(Guid ioID, out IOItemData io)
    {
        io = null;
        if (ioID == default) return false;
        return (IOData.TryGetValue(ioID, out io) && io is not null);
    }

    /// <summary>
    /// Fails, writing a trace message, when the IO has an empty ParentID or when no macro or data
    /// config item has that ID.
    /// </summary>
    protected internal bool TryGetParentForIO(IOItemData io, [MaybeNullWhen(false)] out DataItemBase parentItem)
    {
        // Versuche List auf der Basis der IO Daten zu holen
        parentItem = null;
        var parentID = io.ParentID;

        if (parentID == default)
        {
            Trace.TraceInformation($"ParentID for io {io} was invalid");
            return false;
        }

        var foundParent = TryGetDataItem(parentID, out var pItem);
        if (!foundParent || pItem is null)
        {
            Trace.TraceInformation($"Could not find parent with id {parentID}");
            return false;
        }

        parentItem = pItem;
        return true;
    }

    /// <summary>
    /// Resolves the IO from its ID first; an empty or unknown ID returns false before
    /// TryGetParentForIO is reached.
    /// </summary>
    protected internal bool TryGetParentForIOID(Guid ioID, [MaybeNullWhen(false)] out DataItemBase parentItem)
    {
        parentItem = null;
        if (ioID == default) return false;

        var foundIO = IOData.TryGetValue(ioID, out var io);
        if (!foundIO || io is null)
        {
            Trace.TraceInformation($"Could not find io for id {ioID}");
            return false;
        }

        return TryGetParentForIO(io, out parentItem);
    }

    /// <summary>
    /// A null item yields an empty list; IDs with no cached IO are silently dropped by
    /// ResolveIOIDs.
    /// </summary>
    protected internal List<IOItemData> GetInputIOs(DataItemBase dataItem)
    {
        if (dataItem is null) return new List<IOItemData>();

        //Hole Inputs vom Macro und finde die richtigen IO items

        var guids = new List<Guid>();
        guids.AddRange(dataItem.GetInputIDs());
        return ResolveIOIDs(guids);
    }

    protected internal List<IOItemData> GetOutputIOs(DataItemBase dataItem)
    {
        if (dataItem is null) return new List<IOItemData>();

        //Hole Outputs vom Macro und finde die richtigen IO items

        var guids = new List<Guid>();
        guids.AddRange(dataItem.GetOutputIDs());
        return ResolveIOIDs(guids);
    }

    /// <summary>
    /// Keeps the order of ioIDs and skips unknown IDs, so the result can be shorter than the input,
    /// and duplicate IDs produce duplicate entries.
    /// </summary>
    protected internal List<IOItemData> ResolveIOIDs(List<Guid> ioIDs)
    {
        var ioItems = new List<IOItemData>();
        foreach (var id in ioIDs)
        {
            if (IOData.TryGetValue(id, out var io) && io is not null)
            {
                ioItems.Add(io);
            }
        }

        return ioItems;
    }

    /// <summary>
    /// Guid.Empty short-circuits to false without touching the dictionary.
    /// </summary>
    protected internal bool TryGetExtendedData(Guid connectionID, [NotNullWhen(true)] out ExtendedConnectionItemData? data)
    {
        data = null;
        if (connectionID == Guid.Empty) return false;
        return
            ExtendedConnectionData.TryGetValue(connectionID, out data)
            && data is not null;
    }

    /// <summary>
    /// Clears all six dictionaries without raising any notification.
    /// </summary>
    public void RemoveAllItems()
    {
        MacroData.Clear();
        IOData.Clear();
        ConnectionData.Clear();
        ExtendedConnectionData.Clear();
        DataKonfigData.Clear();
        AnnotationData.Clear();
    }



    /// <summary>
    /// Removes every connection that touches one of the container's non-empty IO IDs, together with
    /// its extended data, then removes those IOs. For example, with inputs A and B and output C,
    /// connections A-&gt;X and Y-&gt;C go away, along with the IO entries A, B and C.
    /// </summary>
    public void RemoveAllConnections(IIOElementContainer ioContainer)
    {
        var inputs = ioContainer.GetInputs();
        var outputs = ioContainer.GetOutputs();
        // The HashSet drops duplicate IDs and makes each Contains check in the next query constant
        // time.
        var ioIDs = inputs.Concat(outputs).Select(x => x.ID).Where(x => x != default).ToHashSet();
        // ToList materialises the matches first, because removing from ConnectionData while
        // enumerating it would throw.
        var cData = ConnectionData.Select(x => x.Value).Where(x => ioIDs.Contains(x.InputID) || ioIDs.Contains(x.OutputID)).ToList();

        //Hole ConnectionData und finde die richtigen IO items

        foreach (var conn in cData)
        {
            var id = conn.ID;

            if (id == Guid.Empty) continue;
            ConnectionData.Remove(id);
            ExtendedConnectionData.Remove(id);
        }

        if (ioIDs.Count > 0)
        {
            // IO removal runs with notify set to false, so the single batch of notifications below
            // covers all changes.
            RemoveIO(ioIDs, false);
        }

        //Notify die ganzen geänderten Daten
        NotifyPropertyChanged(nameof(ConnectionData));
        NotifyPropertyChanged(nameof(ExtendedConnectionData));
        NotifyPropertyChanged(nameof(IOData));
        NotifyContentUpdated();
    }

    /// <summary>
    /// A null sequence is ignored and empty Guids are skipped; with notify true, each removed ID
    /// triggers its own content update.
    /// </summary>
    protected internal void RemoveIO(IEnumerable<Guid>? ioIDs, bool notify = true)
    {
        if (ioIDs == null) return;
        foreach (var ioID in ioIDs)
        {
            if (ioID == default) continue;
            RemoveIO(ioID, notify);
        }
    }

    /// <summary>
    /// Removing an absent ID changes nothing, but still calls NotifyContentUpdated when notify is
    /// true.
    /// </summary>
    protected internal void RemoveIO(Guid ioID, bool notify = true)
    {
        IOData.Remove(ioID);
        if (notify) NotifyContentUpdated();
    }


    /// <summary>
    /// Null extended data gives default properties; otherwise the smart-line flag is copied and the
    /// stored points are appended to SegmentPoints.
    /// </summary>
    protected internal static ExtendedEditorPathProperties CreatePathPropertiesFromExtendedData(ExtendedConnectionItemData? extendedConnectionData)
    {

        var props = new ExtendedEditorPathProperties(null);

        if (extendedConnectionData is not null)
        {
            props.UsesSmartLines = extendedConnectionData.UsesSmartLines;
            props.SegmentPoints.AddRange(extendedConnectionData.Points);
        }

        return props;
    }

    /// <summary>
    /// New extended connection data start with smart lines switched on.
    /// </summary>
    protected internal static ExtendedConnectionItemData CreateDefaultConnectionItemData(Guid id) => new(id)
    {
        UsesSmartLines = true,
    };

    /// <summary>
    /// Macros and data config items collect the IOs whose ParentID equals the item's ID. A
    /// connection collects the IOs at its input and output IDs. Any other item type yields an empty
    /// list.
    /// </summary>
    protected internal List<IOItemData> FindIOsForItem(DataItemBase item)
    {
        var ioItems = new List<IOItemData>();

        IEnumerable<IOItemData>? ioDatas = null;
        switch (item)
        {
            case MacroItemData mItem:
                ioDatas = IOData.Values.Where(x => x.ParentID == item.ID);
                ioItems.AddRange(ioDatas);
                break;
            case DataKonfigItemData dkItem:
                ioDatas = IOData.Values.Where(x => x.ParentID == item.ID);
                ioItems.AddRange(ioDatas);
                break;

            case ConnectionItemData cItem:
                var inID = cItem.InputID;
                var outID = cItem.OutputID;

                ioDatas = from x in IOData
                          where x.Key == inID || x.Key == outID
                          select x.Value;

                ioItems.AddRange(ioDatas);
                break;
        }

        return ioItems;
    }

    /// <summary>
    /// GetData runs first, so an unknown item throws before either the editor item or the cached
    /// data is renamed.
    /// </summary>
    public void UpdateDisplayName(IMacroEditorItem item, string newName)
    {
        //Hole die Daten um Sie anzupassen
        var data = GetData(item);

        //Update das UI
        item.DisplayName = newName;

        //Update das cachte die Daten
        data.DisplayName = newName;

        NotifyContentUpdated();

        Trace.TraceInformation("Updated displayname of macro item to " + newName);
    }

    /// <summary>
    /// Throws ArgumentException for an empty ID or for an ID with no cached macro.
    /// </summary>
    protected MacroItemData GetData(IMacroEditorItem item)
    {
        var id = item.ID;
        if (id == Guid.Empty) throw new ArgumentException("ID was null");
        if (!MacroData.TryGetValue(id, out var data) || data is null)
            throw new ArgumentException($"Could not find data for {nameof(IMacroEditorItem)} {id}");
        return data;
    }

    /// <summary>
    /// Only the cached coordinates change here; the editor item itself is not updated.
    /// </summary>
    public void UpdatePosition(IMacroEditorItem item, Point2D position)
    {
        //Hole die Daten um Sie anzupassen
        var data = GetData(item);

        //Update das cachte die Daten
        var pos = (position.X, position.Y);
        data.UpdateCoordinates(pos);

        NotifyContentUpdated();
    }

    /// <summary>
    /// After GetData has validated the item, both the editor item and its cached data receive the
    /// new priority.
    /// </summary>
    public void UpdateExecutionPriority(IMacroEditorItem item, int updatedPriority)
    {
        var data = GetData(item);
        //Update das UI
        item.ExecutionPriority = updatedPriority;

        //Update das cachte die Daten
        data.ExecutionPriority = updatedPriority;

        NotifyContentUpdated();
    }
}
