/*
 * Converts editor pages between their stored DTO form and the in-memory EditorPage form with its
 * item cache, in both directions. Loading turns each section of the DTO cache into a list of items
 * and then into a dictionary keyed by item ID; layers stay a list. IO items are also linked to the
 * macro or data configuration whose ID equals their ParentID, so those two sections must be built
 * before the IO loop runs. Saving reads the cache dictionaries' values and the layer list and
 * passes them through one static ToDto overload for each item kind.
 */
using AutoMapper;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TorleLor.Editor.Services;

public class EditorPageMappingService : IEditorPageMappingService
{
    /// <summary>
    /// Used only when loading, for the connection, extended connection and IO lists; saving builds
    /// every DTO by hand.
    /// </summary>
    private readonly IMapper _Mapper;
    private readonly ILoggingManager _LoggingManager;

    public EditorPageMappingService(IMapper mapper, ILoggingManager loggingManager)
    {
        _Mapper = mapper;
        _LoggingManager = loggingManager;
    }

    /// <summary>
    /// Null results are skipped, although ParseEditorPageDTOToEditorPage as shown always returns a
    /// page.
    /// </summary>
    public List<EditorPage> ParseEditorPageDTOsToEditorPages(List<EditorPageDto> pageDTOs)
    {
        var pages = new List<EditorPage>();

        // Output order follows input order, and one page is handled at a time, so a throwing page
        // (for example one with a duplicate ID) stops the whole list.
        foreach (var dtoPage in pageDTOs)
        {
            var page = ParseEditorPageDTOToEditorPage(dtoPage);
            if (page is null)
                continue;

            pages.Add(page);
        }

        return pages;
    }

    /// <summary>
    /// Each cache section is built in turn; the IO section comes after macros and data
    /// configurations because IO parents are resolved against their lists.
    /// </summary>
    public EditorPage ParseEditorPageDTOToEditorPage(EditorPageDto pageDTO)
    {
        // A page without an item cache loads with a null LoadedCache; saving such a page returns
        // null, so it is dropped from the saved list.
        if (pageDTO.EditorItemCache is null)
            return new EditorPage()
            {
                PageId = pageDTO.ID,
                PageHeader = pageDTO.Header,
                PageDescription = pageDTO.Description
            };

        var cache = pageDTO.EditorItemCache;


        // MACRO TEMPLATE DATA
        var macroTemplatesDTOs = cache.MacroData;
        var macroTemplateItems = new List<MacroItemData>();

        foreach (var macroTemplateDTO in macroTemplatesDTOs)
        {
            // The DTO's Coordinates are split into separate X and Y fields; ToDto joins them back
            // into an (X, Y) tuple when saving.
            var template = new MacroItemData()
            {
                ID = macroTemplateDTO.ID,
                ModelID = macroTemplateDTO.ModelID,
                DisplayName = macroTemplateDTO.DisplayName,
                MacroSName = macroTemplateDTO.MacroSName,
                MacroTemplateSName = macroTemplateDTO.MacroTemplateSName,
                X = macroTemplateDTO.Coordinates.X,
                Y = macroTemplateDTO.Coordinates.Y,
                ExecutionPriority = macroTemplateDTO.ExecutionPriority,
                Inputs = macroTemplateDTO.Inputs,
                Outputs = macroTemplateDTO.Outputs
            };

            macroTemplateItems.Add(template);
        }

        // ToDictionary throws on duplicate IDs, so one repeated ID in a stored page fails the
        // whole page load.
        var loadedMacroData = macroTemplateItems.ToDictionary(item => item.ID);



        //ANNOTATION DATA
        var annotationDTOs = cache.AnnotationData;

        // Annotations are converted one by one through AnnotationDTOToItem, which keeps the list
        // in DTO order before it is keyed.
        var annotations = AnnotationDTOsToItems(annotationDTOs);
        // As with macros, an annotation ID that appears twice makes ToDictionary throw.
        var annotationDictionary = annotations.ToDictionary(item => item.ID);




        // CONNECTION DATA
        var connectionsDtos = cache.ConnectionData;

        // Connections and extended connections are mapped through AutoMapper, while the other item
        // kinds are mapped by hand below.
        var connections = _Mapper.Map<List<ConnectionItemData>>(connectionsDtos);

        // Connections are keyed by their own ID, not by the InputID or OutputID they join.
        var connectionsDictionary = connections.ToDictionary(item => item.ID);


        // DATAKONGIG DATA
        var dataKonfigDTOs = cache.DataKonfigData;
        var dataKonfigItems = new List<DataKonfigItemData>();

        foreach (var dataKonfigDTO in dataKonfigDTOs)
        {
            // Data configurations are converted by hand through DatakonfigDTOToItem, and this list
            // is searched later when linking IO parents.
            dataKonfigItems.Add(DatakonfigDTOToItem(dataKonfigDTO));
        }

        var loadedDataKonfigData = dataKonfigItems.ToDictionary(item => item.ID);


        // EXTENDED CONNECTION DATA
        var extendedConnectionDtos = cache.ExtendedConnectionData;

        var extendedConnectionItems = _Mapper.Map<List<ExtendedConnectionItemData>>(extendedConnectionDtos);

        var loadedExtendedConnectionData = extendedConnectionItems.ToDictionary(item => item.ID);


        // IO DATA
        var ioDTOs = cache.IOData;
        // The IO list stays a list until parents are linked, and only after that is it keyed by
        // ID.
        var ioItemsIntermediate = _Mapper.Map<List<IOItemData>>(ioDTOs);


        // Layers
        var layerDtos = cache.LayerData;
        // Layers keep their DTO order and are never keyed, so repeated layer IDs do not throw
        // here.
        var layers = DtoToItem(layerDtos);


        // Only a count mismatch is logged; mapping continues with whatever IO items were produced.
        if (ioDTOs.Count != ioItemsIntermediate.Count)
        {
            Trace.TraceError("WARNING: Mapping IOs produced less values than configured");
        }


        // Parent is set on the same objects that are then put into loadedIOData, so the dictionary
        // holds the linked items.
        foreach (var ioItem in ioItemsIntermediate)
        {
            var dependencyId = ioItem.ParentID;

            // IOs with an empty parent ID keep a null Parent but are still added to the page
            // cache.
            if (dependencyId == Guid.Empty)
            {
                Trace.TraceWarning("Found io without valid parent id while mapping");
                continue;
            }

            // An IO's parent is looked up among macros first and data configurations second, so if
            // both share the ID, the macro wins.
            var macroItem = macroTemplateItems.FirstOrDefault(x => x.ID == ioItem.ParentID);
            // FirstOrDefault scans the macro list, so each IO makes one pass over all macros
            // before it tries the data configurations.
            if (macroItem is not null)
            {
                ioItem.Parent = macroItem;
                continue;
            }

            // Reached only when no macro has the IO's ParentID.
            var dkItem = dataKonfigItems.FirstOrDefault(x => x.ID == ioItem.ParentID);
            if (dkItem is not null)
            {
                ioItem.Parent = dkItem;
                continue;
            }

            // An unmatched IO is still kept in the cache with a null Parent.
            Trace.TraceWarning("Found io without parent while mapping. IO: " + ioItem.ID.ToString() + ", parent: " + dependencyId.ToString());
        }

        // A repeated IO ID throws here, after parents have already been linked.
        var loadedIOData = ioItemsIntermediate.ToDictionary(item => item.ID);

        // Layers is the only section kept as a list; every other section is a dictionary keyed by
        // ID.
        var loadedCache = new EditorItemCache()
        {
            AnnotationData = annotationDictionary,
            ConnectionData = connectionsDictionary,
            DataKonfigData = loadedDataKonfigData,
            ExtendedConnectionData = loadedExtendedConnectionData,
            IOData = loadedIOData,
            MacroData = loadedMacroData,
            Layers = layers
        };

        // A page that loads with its cache can be saved again, unlike a page built from a DTO with
        // no item cache.
        var page = new EditorPage()
        {
            LoadedCache = loadedCache,
            PageDescription = pageDTO.Description,
            PageHeader = pageDTO.Header,
            PageId = pageDTO.ID
        };

        return page;
    }



    private List<AnnotationItemData> AnnotationDTOsToItems(List<AnnotationItemDTO> dtos)
    {
        var items = new List<AnnotationItemData>();

        foreach (var dto in dtos)
        {
            items.Add(AnnotationDTOToItem(dto));
        }

        return items;
    }

    /// <summary>
    /// This DTO's Coordinates are read through Item1 and Item2, whereas macros and data
    /// configurations use X and Y; the reverse ToDto writes an (X, Y) tuple.
    /// </summary>
    private AnnotationItemData AnnotationDTOToItem(AnnotationItemDTO dto)
    {
        return new AnnotationItemData()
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
    /// Unlike macros, data configurations carry IsReadOnly and have no execution priority or
    /// template name.
    /// </summary>
    private DataKonfigItemData DatakonfigDTOToItem(DataKonfigItemDTO dto)
    {
        return new DataKonfigItemData()
        {
            ID = dto.ID,
            ModelID = dto.ModelID,
            DataKonfigSName = dto.DataKonfigSName,
            DisplayName = dto.DisplayName,
            Inputs = dto.Inputs,
            Outputs = dto.Outputs,
            X = dto.Coordinates.X,
            Y = dto.Coordinates.Y,
            IsReadOnly = dto.IsReadOnly
        };
    }

    /// <summary>
    /// ID, name and layer type go through the constructor, while the other values are set in the
    /// object initializer.
    /// </summary>
    private EditorPageLayer DtoToItem(LayerDto dto)
    {
        var layer = new EditorPageLayer(dto.ID, dto.LayerName, dto.LayerType)
        {
            Elements = dto.Elements,
            Index = dto.Index,
            IsVisible = dto.IsVisible,
            Opacity = dto.Opacity
        };

        return layer;
    }



    /// <summary>
    /// Reverse direction of the overload above; pages without a loaded cache are left out of the
    /// result.
    /// </summary>
    public List<EditorPageDto> ParseEditorPageDTOsToEditorPages(List<EditorPage> pages)
    {
        var pageDTOs = new List<EditorPageDto>();

        foreach (var page in pages)
        {
            // ParseEditorPageToDto returns null for a page whose LoadedCache is null, and such
            // pages are skipped.
            var dtoPage = ParseEditorPageToDto(page);
            if (dtoPage is null)
                continue;

            pageDTOs.Add(dtoPage);
        }

        return pageDTOs;
    }

    /// <summary>
    /// Only the cache is checked; the header and description are passed on unchanged, even when
    /// null.
    /// </summary>
    public EditorPageDto ParseEditorPageToDto(EditorPage page)
    {
        var pageId = page.PageId;
        var pageHeader = page.PageHeader;
        var pageDescription = page.PageDescription;


        var cache = page.LoadedCache;
        // A page without a cache yields null here, so callers must handle a null result.
        if (cache is null) return null;

        var itemCache = ToDto(cache);

        return new EditorPageDto(pageId, pageHeader, pageDescription, itemCache);
    }


    /// <summary>
    /// The argument order must match the EditorItemCacheDTO constructor: macros, IOs, data
    /// configurations, connections, extended connections, annotations, layers.
    /// </summary>
    private static EditorItemCacheDTO ToDto(EditorItemCache item)
    {
        // Each item DTO carries its own ID, so only the dictionary values are saved and the keys
        // are rebuilt from those IDs on load.
        return new EditorItemCacheDTO(
            ToDto(item.MacroData.Values),
            ToDto(item.IOData.Values),
            ToDto(item.DataKonfigData.Values),
            ToDto(item.ConnectionData.Values),
            ToDto(item.ExtendedConnectionData.Values),
            ToDto(item.AnnotationData.Values),
            ToDto(item.Layers)
            );
    }

    /// <summary>
    /// Each overload picks the single-item ToDto that matches its element type, so a new item kind
    /// needs both a list overload and an item overload.
    /// </summary>
    private static List<IOItemDTO> ToDto(IEnumerable<IOItemData> items) => items.Select(ToDto).ToList();
    private static List<ConnectionItemDTO> ToDto(IEnumerable<ConnectionItemData> items) => items.Select(ToDto).ToList();
    private static List<ExtendedConnectionItemDTO> ToDto(IEnumerable<ExtendedConnectionItemData> items) => items.Select(ToDto).ToList();
    private static List<MacroItemDTO> ToDto(IEnumerable<MacroItemData> items) => items.Select(ToDto).ToList();
    private static List<DataKonfigItemDTO> ToDto(IEnumerable<DataKonfigItemData> items) => items.Select(ToDto).ToList();
    private static List<AnnotationItemDTO> ToDto(IEnumerable<AnnotationItemData> items) => items.Select(ToDto).ToList();
    private static List<LayerDto> ToDto(IEnumerable<EditorPageLayer> items) => items.Select(ToDto).ToList();

    /// <summary>
    /// Overload of the single-layer DtoToItem above, selected by its IEnumerable parameter.
    /// </summary>
    private List<EditorPageLayer> DtoToItem(IEnumerable<LayerDto> items)
    {
        var layers = new List<EditorPageLayer>();

        foreach (var item in items)
        {
            var layer = DtoToItem(item);
            layers.Add(layer);
        }

        return layers;
    }

    /// <summary>
    /// Only ParentID is written and the Parent reference is not, so the link is rebuilt from the ID
    /// when the page is loaded.
    /// </summary>
    private static IOItemDTO ToDto(IOItemData data)
    {
        return new IOItemDTO(
            data.ID,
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

    /// <summary>
    /// A connection is stored as its own ID and the IDs of the input and output it joins.
    /// </summary>
    private static ConnectionItemDTO ToDto(ConnectionItemData data)
    {
        return new ConnectionItemDTO(
            data.ID,
            data.InputID,
            data.OutputID);
    }

    /// <summary>
    /// ToList copies Points into a new list, so later changes to the item's points do not change
    /// the DTO's list.
    /// </summary>
    private static ExtendedConnectionItemDTO ToDto(ExtendedConnectionItemData data)
    {
        return new ExtendedConnectionItemDTO(
            data.ID,
            data.Points.ToList(),
            data.UsesSmartLines);
    }

    /// <summary>
    /// Inputs and Outputs are copied into new dictionaries, and X and Y go back into the tuple that
    /// the load path splits apart.
    /// </summary>
    private static MacroItemDTO ToDto(MacroItemData data)
    {
        return new MacroItemDTO(
            data.ID, data.ModelID, data.MacroTemplateSName,
            data.MacroSName, data.DisplayName, (data.X, data.Y),
            data.ExecutionPriority,
            data.Inputs.ToDictionary(),
            data.Outputs.ToDictionary());
    }

    private static DataKonfigItemDTO ToDto(DataKonfigItemData data)
    {
        return new DataKonfigItemDTO(
            data.ID, data.ModelID, data.DataKonfigSName, data.DisplayName,
            (data.X, data.Y), data.IsReadOnly,
            data.Inputs.ToDictionary(), data.Outputs.ToDictionary());
    }

    /// <summary>
    /// A null foreground or background color is replaced by a fixed default color string, so the
    /// saved DTO never holds a null color.
    /// </summary>
    private static AnnotationItemDTO ToDto(AnnotationItemData data)
    {
        return new AnnotationItemDTO(
            data.ID, data.ForegroundColor ?? "#ff000000",
            data.BackgroundColor ?? "#00ffffff", data.AnnotationString, data.HeightValue,
            data.WidthValue, data.FontSize, (data.X, data.Y), data.IsImage);
    }

    /// <summary>
    /// The arguments follow the LayerDto constructor's order, which differs from the order used by
    /// the EditorPageLayer constructor in DtoToItem.
    /// </summary>
    private static LayerDto ToDto(EditorPageLayer data)
    {
        return new LayerDto(
            data.ID, data.LayerName, data.Elements,
            data.Opacity, data.IsVisible, data.Index,
            data.LayerType);
    }
}
