/*
 * Fills in missing simulation model ids on the data-konfig and macro items cached on an editor
 * page, writing each found id straight into the item. The page-level method splits the cache into
 * the two item kinds. Each batch method picks the items whose ModelID is Guid.Empty and passes
 * them to the matching single-item method. The results record which items received an id and which
 * did not. Macros are matched first by template name, then by a type name taken from their macro
 * name.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public class ModelIdFinderService : IModelIdFinderService
{
    private readonly ISimulationResourceCacheService _ResourceCache;

    /// <summary>
    /// Fallback id assigned to data-konfig items when the cached models hold no model of type
    /// DataKonfig.
    /// </summary>
    private static readonly Guid _DataKonfigModelId = new("9e514751-aa63-4911-89f3-9fedea8a56e6");
    private static readonly string _DataKonfigModelName = "DataKonfig";

    public ModelIdFinderService(ISimulationResourceCacheService resourceCache)
    {
        _ResourceCache = resourceCache;
    }

    public ModelIdFinderPageResult TryFindMissingModelIds(EditorPage page)
    {
        // A null page, or a page without a loaded cache, gives InvalidResult instead of an empty
        // result.
        if (page is not { LoadedCache: { } cache }) return ModelIdFinderPageResult.InvalidResult;

        var macroItemDataDict = cache.MacroData;
        var dataKonfigItemDataDict = cache.DataKonfigData;

        var macroResult = TryFindMissingModelIds(macroItemDataDict.Values);
        var dataKonfigResult = TryFindMissingModelIds(dataKonfigItemDataDict.Values);

        ModelIdFinderPageResult result = new(dataKonfigResult, macroResult);

        return result;
    }

    public ModelIdFinderResult<DataKonfigItemData> TryFindMissingModelIds(IEnumerable<DataKonfigItemData>? items)
    {
        ModelIdFinderResult<DataKonfigItemData> result = new();

        if (items is null) return result;

        // Items that already have an id appear in neither result list.
        var missingDataKonfigModelIds = items.Where(x => x.ModelID == Guid.Empty);
        foreach (var data in missingDataKonfigModelIds)
        {
            // The out id is discarded; a found id is already written into the item, so the lists
            // only reference the changed items.
            var foundModelId = TryFindMissingModelId(data, out Guid? _);
            if (foundModelId)
            {
                result.FoundModelIds.Add(data);
            }
            else
            {
                // Not reached for a non-null item, because the data-konfig single-item method
                // returns true for it.
                result.NotFoundModelId.Add(data);
            }
        }

        return result;
    }

    public ModelIdFinderResult<MacroItemData> TryFindMissingModelIds(IEnumerable<MacroItemData>? items)
    {
        ModelIdFinderResult<MacroItemData> result = new();

        if (items is null) return result;

        // Macros that are not DataKonfig can have different models, therefore we try different approaches to determine a valid model id
        var missingModelIdMacros = items.Where(x => x.ModelID == Guid.Empty);
        foreach (var macroData in missingModelIdMacros)
        {
            var foundModelId = TryFindMissingModelId(macroData, out Guid? _);
            if (foundModelId)
            {
                result.FoundModelIds.Add(macroData);
            }
            else
            {
                // Items in this list keep ModelID == Guid.Empty, because the single-item method
                // writes the id only on success.
                result.NotFoundModelId.Add(macroData);
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true at once for items that already have a model id. Otherwise it fills in
    /// item.ModelID with the id of the DataKonfig model (every data-konfig item belongs to it),
    /// taken from the cached models or, when the cache does not hold it, the known id.
    /// </summary>
    public bool TryFindMissingModelId(DataKonfigItemData item, [NotNullWhen(true)] out Guid? modelId)
    {
        modelId = null;
        if (item is null) return false;

        if (item.ModelID != Guid.Empty)
        {
            modelId = item.ModelID;
            return true;
        }

        Trace.TraceWarning($"Found datakonfig '{item.DataKonfigSName}' ({item.DisplayName}) with empty model id");
        IEnumerable<SimulationModelInfo> models = _ResourceCache.SimulationModels.Values;
        var model = models.FindModelByType(_DataKonfigModelName);

        // A model in the cache takes precedence over the fixed id. When several cached models
        // share the type name, the first one is used.
        item.ModelID = model?.SimulationModelId ?? _DataKonfigModelId;
        modelId = item.ModelID;
        Trace.TraceInformation($"Assigned id '{modelId}' (type: {_DataKonfigModelName}) to datakonfig {item.DataKonfigSName}");
        return true;
    }

    public bool TryFindMissingModelId(MacroItemData item, [NotNullWhen(true)] out Guid? modelId)
    {
        modelId = null;
        if (item is null) return false;

        if (item.ModelID != Guid.Empty)
        {
            modelId = item.ModelID;
            return true;
        }

        Trace.TraceWarning($"Found macro '{item.MacroSName}' ({item.DisplayName}) with empty model id");
        // 1. try to find model via template name
        IEnumerable<SimulationModelInfo> models = _ResourceCache.SimulationModels.Values;
        // The template name is compared with model type names ignoring case, and the first match
        // is used.
        var model = models.FindModelByType(item.MacroTemplateSName);
        if (model is not null)
        {
            item.ModelID = model.SimulationModelId;
            modelId = item.ModelID;
            Trace.TraceInformation($"Assigned id '{modelId}' (type: {model.TypeName}) to macro {item.MacroSName}");
            return true;
        }

        // 2. try to find model via macro name
        // model_04_SetPar_V1
        var macroName = item.MacroSName;
        // Reached only when no model matches the template name. For 'model_04_SetPar_V1_7c4638b5',
        // the helper returns '04_SetPar_V1', which is then looked up as a type name.
        if (TryToExtractTypeNameFromAutoGeneratedName(macroName, out var extractedName))
        {
            // extracted name: SetPar
            model = models.FindModelByType(extractedName);
            if (model is not null)
            {
                item.ModelID = model.SimulationModelId;
                modelId = item.ModelID;
                Trace.TraceInformation($"Assigned id '{modelId}' (type: {model.TypeName}) to macro {item.MacroSName}");
                return true;
            }
        }

        // On failure the item is left unchanged and modelId stays null.
        return false;
    }

    private static bool TryToExtractTypeNameFromAutoGeneratedName(string autogeneratedName, [NotNullWhen(true)] out string? extractedName)
    {
        extractedName = null;
        if (string.IsNullOrWhiteSpace(autogeneratedName)) return false;

        const string callStringIdentifier = "model_";
        // The prefix check ignores case under the current culture, so 'Model_' is removed as well.
        // A name without the prefix is used as it is.
        if (autogeneratedName.StartsWith(callStringIdentifier, StringComparison.CurrentCultureIgnoreCase))
        {
            autogeneratedName = autogeneratedName[callStringIdentifier.Length..];
        }

        // extract type name from macro name (e.g. findet sich 'SetPar' in 'model_04_SetPar_V1_7c4638b5' wieder)
        // each auto generated name contains a guid string with a length of 8
        if (autogeneratedName.Length > 9 && autogeneratedName[^9] == '_')
        {
            // Runs when the ninth character from the end is '_'. For example,
            // '04_SetPar_V1_7c4638b5' becomes '04_SetPar_V1'. The length check keeps any name of
            // nine or fewer characters whole.
            autogeneratedName = autogeneratedName[..^9];
        }

        // sometimes the type name contains '_'
        extractedName = autogeneratedName;
        // Inner underscores are kept, so the result can still carry the leading number and version
        // parts. It fails only when nothing but whitespace remains, as for 'model_'.
        return !string.IsNullOrWhiteSpace(extractedName);
    }
}
