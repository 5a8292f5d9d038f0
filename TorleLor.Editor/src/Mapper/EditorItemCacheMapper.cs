/*
 * Converts an editor item cache to and from its shared DTO form. Going in, each DTO list of
 * macros, data configs, IOs, connections, extended connections and annotations becomes a
 * dictionary keyed by item ID, and the layers become a list. After those dictionaries are filled,
 * ResolveReferences links each IO item to its parent macro or data config object, because the DTO
 * carries only the parent's ID. Going out, the dictionary values and layers are turned back into
 * DTO lists, X and Y are packed back into a tuple, and annotation colours that are null get fixed
 * defaults.
 */
using System.Diagnostics;
using SiMon_Common.Extensions;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Mapper;

public static class EditorItemCacheMapper
{
    /// <summary>
    /// Fills a new cache from the DTO. All the dictionaries must be populated before
    /// ResolveReferences runs, or the parent lookups would find nothing and every IO would be
    /// reported as orphaned.
    /// </summary>
    public static EditorItemCache FromDto(this EditorItemCacheDTO dto)
    {
        EditorItemCache editorItemCache = new EditorItemCache();
        editorItemCache.AnnotationData.AddRange(dto.AnnotationData.FromDto(), true);
        editorItemCache.ConnectionData.AddRange(dto.ConnectionData.FromDto(), true);
        editorItemCache.ExtendedConnectionData.AddRange(dto.ExtendedConnectionData.FromDto(), true);
        editorItemCache.DataKonfigData.AddRange(dto.DataKonfigData.FromDto(), true);
        editorItemCache.MacroData.AddRange(dto.MacroData.FromDto(), true);
        editorItemCache.IOData.AddRange(dto.IOData.FromDto(), true);
        // Layers are a plain list with no ID key, so they are appended in DTO order rather than
        // merged by key.
        editorItemCache.Layers.AddRange(dto.LayerData.FromDto());
        ResolveReferences(editorItemCache);
        return editorItemCache;
    }

    /// <summary>
    /// Each item is keyed by its own ID. ToDictionary throws if two items in one list share an ID,
    /// so a single duplicate fails the whole mapping.
    /// </summary>
    private static Dictionary<Guid, MacroItemData> FromDto(this List<MacroItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    private static Dictionary<Guid, DataKonfigItemData> FromDto(this List<DataKonfigItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    private static Dictionary<Guid, AnnotationItemData> FromDto(this List<AnnotationItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    private static Dictionary<Guid, IOItemData> FromDto(this List<IOItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    private static Dictionary<Guid, ConnectionItemData> FromDto(this List<ConnectionItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    private static Dictionary<Guid, ExtendedConnectionItemData> FromDto(this List<ExtendedConnectionItemDTO> dtos) => dtos.ToDictionary(x => x.ID, x => FromDto(x));

    /// <summary>
    /// Keeps the layer order of the DTO list.
    /// </summary>
    private static List<EditorPageLayer> FromDto(this List<LayerDto> dtos) => dtos.Select(x => FromDto(x)).ToList();

    private static ConnectionItemData FromDto(this ConnectionItemDTO dto)
    {
        return new ConnectionItemData
        {
            ID = dto.ID,
            InputID = dto.InputID,
            OutputID = dto.OutputID,
        };
    }

    /// <summary>
    /// Points is rebuilt as a new list from the DTO's sequence, so the item does not hold on to the
    /// DTO's collection.
    /// </summary>
    private static ExtendedConnectionItemData FromDto(this ExtendedConnectionItemDTO dto)
    {
        return new ExtendedConnectionItemData
        {
            ID = dto.ID,
            UsesSmartLines = dto.UsesSmartLines,
            Points = dto.Points.ToList()
        };
    }

    private static IOItemData FromDto(this IOItemDTO dto)
    {
        return new IOItemData
        {
            FixValue = dto.FixValue,
            Header = dto.Header,
            ID = dto.ID,
            IODKType = dto.IODKType,
            IOElementType = dto.IOElementType,
            IOName = dto.IOName,
            IsHidden = dto.IsHidden,
            IsPlaceholder = dto.IsPlaceholder,
            IsRequired = dto.IsRequired,
            MetaValueInputType = dto.MetaValueInputType,
            ParentID = dto.ParentID,
            Position = dto.Position,
        };
    }

    /// <summary>
    /// The coordinate tuple is split so that Item1 becomes X and Item2 becomes Y; for example (120,
    /// 45) gives X = 120 and Y = 45. ToDto packs them back in the same order.
    /// </summary>
    private static MacroItemData FromDto(this MacroItemDTO dto)
    {
        return new MacroItemData
        {
            DisplayName = dto.DisplayName,
            ExecutionPriority = dto.ExecutionPriority,
            ID = dto.ID,
            Inputs = dto.Inputs.ToDictionary(),
            Outputs = dto.Outputs.ToDictionary(),
            MacroSName = dto.MacroSName,
            MacroTemplateSName = dto.MacroTemplateSName,
            ModelID = dto.ModelID,
            X = dto.Coordinates.Item1,
            Y = dto.Coordinates.Item2,
        };
    }

    private static DataKonfigItemData FromDto(this DataKonfigItemDTO dto)
    {
        return new DataKonfigItemData
        {
            ID = dto.ID,
            ModelID = dto.ModelID,
            DataKonfigSName = dto.DataKonfigSName,
            DisplayName = dto.DisplayName,
            Inputs = dto.Inputs.ToDictionary(),
            Outputs = dto.Outputs.ToDictionary(),
            X = dto.Coordinates.Item1,
            Y = dto.Coordinates.Item2,
            IsReadOnly = dto.IsReadOnly
        };
    }

    /// <summary>
    /// Colours are copied as they are here, including null; the defaults are only applied when
    /// mapping back to a DTO.
    /// </summary>
    private static AnnotationItemData FromDto(this AnnotationItemDTO dto)
    {
        return new AnnotationItemData
        {
            AnnotationString = dto.AnnotationString,
            BackgroundColor = dto.BackgroundColor,
            FontSize = dto.FontSize,
            ForegroundColor = dto.ForegroundColor,
            HeightValue = dto.HeightValue,
            WidthValue = dto.WidthValue,
            ID = dto.ID,
            X = dto.Coordinates.Item1,
            Y = dto.Coordinates.Item2,
            IsImage = dto.IsImage
        };
    }

    /// <summary>
    /// ID, name and layer type go through the constructor, while index, visibility, opacity and
    /// elements are set afterwards through the initializer.
    /// </summary>
    private static EditorPageLayer FromDto(this LayerDto dto)
    {
        return new EditorPageLayer(dto.ID, dto.LayerName, dto.LayerType)
        {
            Index = dto.Index,
            IsVisible = dto.IsVisible,
            Opacity = dto.Opacity,
            Elements = dto.Elements
        };
    }

    /// <summary>
    /// Sets Parent on each IO item by looking up its ParentID. Macros are searched before data
    /// configs, so if the same ID exists in both, the macro becomes the parent.
    /// </summary>
    private static void ResolveReferences(this EditorItemCache cache)
    {
        var ioLookup = cache.IOData;
        var macroLookup = cache.MacroData;
        var kLookup = cache.DataKonfigData;

        foreach (var (id, item) in ioLookup)
        {
            var parentId = item.ParentID;
            // An empty ParentID cannot match anything, so a warning is traced and Parent is left
            // unset.
            if (parentId == Guid.Empty)
            {
                Trace.TraceWarning($"Found io without valid parent id while mapping: {id}");
                continue;
            }

            if (macroLookup.TryGetValue(parentId, out var macro))
            {
                item.Parent = macro;
                continue;
            }

            if (kLookup.TryGetValue(parentId, out var dk))
            {
                item.Parent = dk;
                continue;
            }

            // The ID matched neither a macro nor a data config. This is only traced, so mapping
            // goes on and this IO simply has no parent object.
            Trace.TraceWarning($"Found io without parent while mapping. IO: {item.ID}, parent: {parentId}");
        }
    }

    /// <summary>
    /// The arguments are positional and must follow the order of the EditorItemCacheDTO
    /// constructor. Items come out in the order in which each dictionary enumerates its values.
    /// </summary>
    public static EditorItemCacheDTO ToDto(this EditorItemCache item)
    {
        return new EditorItemCacheDTO(
            item.MacroData.Values.ToDto(),
            item.IOData.Values.ToDto(),
            item.DataKonfigData.Values.ToDto(),
            item.ConnectionData.Values.ToDto(),
            item.ExtendedConnectionData.Values.ToDto(),
            item.AnnotationData.Values.ToDto(),
            item.Layers.ToDto());
    }

    private static List<IOItemDTO> ToDto(this IEnumerable<IOItemData> items) => items.Select(ToDto).ToList();
    private static List<ConnectionItemDTO> ToDto(this IEnumerable<ConnectionItemData> items) => items.Select(ToDto).ToList();
    private static List<ExtendedConnectionItemDTO> ToDto(this IEnumerable<ExtendedConnectionItemData> items) => items.Select(ToDto).ToList();
    private static List<MacroItemDTO> ToDto(this IEnumerable<MacroItemData> items) => items.Select(ToDto).ToList();
    private static List<DataKonfigItemDTO> ToDto(this IEnumerable<DataKonfigItemData> items) => items.Select(ToDto).ToList();
    private static List<AnnotationItemDTO> ToDto(this IEnumerable<AnnotationItemData> items) => items.Select(ToDto).ToList();
    /// <summary>
    /// This is the only public collection mapper here, so other code can convert layers without
    /// converting a whole cache.
    /// </summary>
    public static List<LayerDto> ToDto(this IEnumerable<EditorPageLayer> items) => items.Select(ToDto).ToList();

    /// <summary>
    /// Only ParentID is written and not the Parent object, because FromDto rebuilds Parent from
    /// that ID. ParentDescription is passed out here but is not read back by FromDto.
    /// </summary>
    private static IOItemDTO ToDto(this IOItemData data)
    {
        return new IOItemDTO(data.ID,
            data.ParentID,
            data.IOName,
            data.Header,
            data.FixValue,
            data.ParentDescription,
            data.IsRequired,
            data.IsPlaceholder,
            data.IsHidden,
            data.Position,
            data.IODKType,
            data.IOElementType,
            data.MetaValueInputType);
    }

    private static ConnectionItemDTO ToDto(this ConnectionItemData data)
    {
        return new ConnectionItemDTO(data.ID, data.InputID, data.OutputID);
    }

    private static ExtendedConnectionItemDTO ToDto(this ExtendedConnectionItemData data)
    {
        return new ExtendedConnectionItemDTO(data.ID, data.Points.ToList(), data.UsesSmartLines);
    }

    private static MacroItemDTO ToDto(this MacroItemData data)
    {
        return new MacroItemDTO(data.ID,
            data.ModelID,
            data.MacroTemplateSName,
            data.MacroSName,
            data.DisplayName,
            new ValueTuple<double, double>(data.X, data.Y),
            data.ExecutionPriority,
            data.Inputs.ToDictionary(),
            data.Outputs.ToDictionary());
    }

    private static DataKonfigItemDTO ToDto(this DataKonfigItemData data)
    {
        return new DataKonfigItemDTO(data.ID,
            data.ModelID,
            data.DataKonfigSName,
            data.DisplayName,
            new ValueTuple<double, double>(data.X, data.Y),
            data.IsReadOnly,
            data.Inputs.ToDictionary(),
            data.Outputs.ToDictionary());
    }

    private static AnnotationItemDTO ToDto(this AnnotationItemData data)
    {
        // Null colours are replaced with fixed colour strings, so the DTO always carries a value
        // for both.
        return new AnnotationItemDTO(data.ID,
            data.ForegroundColor ?? "#ff000000",
            data.BackgroundColor ?? "#00ffffff",
            data.AnnotationString,
            data.HeightValue,
            data.WidthValue,
            data.FontSize,
            new ValueTuple<double, double>(data.X, data.Y),
            data.IsImage);
    }

    private static LayerDto ToDto(this EditorPageLayer data)
    {
        return new LayerDto(data.ID,
            data.LayerName,
            data.Elements,
            data.Opacity,
            data.IsVisible,
            data.Index,
            data.LayerType);
    }
}
