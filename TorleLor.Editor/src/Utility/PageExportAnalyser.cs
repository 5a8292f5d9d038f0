/*
 * Checks a page export against the simulation models and data configurations available locally,
 * sorting what the page requires into importable and missing items. CollectRequirementInformation
 * is the entry point: it handles required variable models first, then required function models.
 * Each pass looks up model ids in the resource cache, splits them into found and missing
 * dictionaries, and attaches the export's variables or macro items to each model. Results go into
 * the public lists and flags, which each run clears and refills; they stay empty or false until
 * the first run.
 */
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.Json;

namespace TorleLor.Editor.Utility;

#region entries

public class PageExportAnalyser
{
    /// <summary>
    /// Holds the outcome of one search, keyed by model id, so each required model lands in exactly
    /// one of the two dictionaries.
    /// </summary>
    private record FunctionModelSearchResult(Dictionary<Guid, FoundFunctionModel> FoundModels, Dictionary<Guid, MissingFunctionModel> MissingModels);
    private record VariableModelSearchResult(Dictionary<Guid, FoundVariableModel> FoundModels, Dictionary<Guid, MissingVariableModel> MissingModels);

    private readonly ISimulationResourceCacheService _ResourceCacheService;
    private readonly ICacheService _CacheService;
    private readonly ILoggingManager _Logger;

    /// <summary>
    /// Takes the three services it needs from the manager once; the export is stored as given and
    /// only analysed when CollectRequirementInformation runs.
    /// </summary>
    public PageExportAnalyser(IPageSynchronisationServiceManager serviceManager, EditorPageExport export)
    {
        _ResourceCacheService = serviceManager.ResourceCacheService;
        _CacheService = serviceManager.CacheService;
        _Logger = serviceManager.LoggingManager;
        Export = export;
    }

    public List<ImportVariable> ImportVariables { get; } = [];
    public List<ImportFunctionModelGroup> ImportFunctions { get; } = [];
    public List<MissingVariableModel> MissingVariableModels { get; } = [];
    public List<MissingFunctionModel> MissingFunctionModels { get; } = [];

    public EditorPageExport Export { get; }

    /// <summary>
    /// Only missing models count here; variables whose names are absent from the data configuration
    /// cache set HasMissingVariables but leave this false.
    /// </summary>
    public bool HasAnyMissingModels => HasMissingFunctionModels || HasMissingVariableModels;
    public bool HasMissingVariables { get; private set; }
    public bool HasMissingVariableModels { get; private set; }
    public bool HasMissingFunctionModels { get; private set; }
    public bool AllRequiredItemsExist { get; private set; }

    #region collect methods

    public void CollectRequirementInformation()
    {
        var export = Export;

        // With no export nothing is cleared or recomputed, so lists and flags keep whatever a
        // previous run produced.
        if (export is null)
        {
            return;
        }

        CollectVariableInformation(export);
        CollectionFunctionInformation(export);

        // Derived from the two missing-model flags alone, so a page whose models all resolve still
        // counts as complete even when some variable names have no configuration entry.
        AllRequiredItemsExist = !HasMissingFunctionModels && !HasMissingVariableModels;
    }

    private void CollectVariableInformation(EditorPageExport pageExport)
    {
        // Clearing first makes repeated runs replace results rather than accumulate them, since
        // the Handle methods only append.
        ImportVariables.Clear();
        MissingVariableModels.Clear();

        var pageInformation = pageExport.PageInformation;
        var requiredVariableModels = pageInformation.RequiredVariableModels;

        // With no required variable models the export's variable data is not inspected at all.
        if (requiredVariableModels.Count == 0)
        {
            HasMissingVariables = false;
            HasMissingVariableModels = false;

            return;
        }

        var (foundFunctionModels, missingFunctionModels) = FindRequiredVariableModels(pageExport);

        HandleFoundModels(pageExport, foundFunctionModels);
        HandleMissingModels(pageExport, missingFunctionModels);

        HasMissingVariableModels = missingFunctionModels.Count != 0;
        // True when at least one variable of a found model has no configuration entry; variables
        // of missing models never become ImportVariables, so they are not counted.
        HasMissingVariables = ImportVariables.Any(x => !x.ExistsInCache);
    }

    private void CollectionFunctionInformation(EditorPageExport pageExport)
    {
        ImportFunctions.Clear();
        MissingFunctionModels.Clear();

        var pageInformation = pageExport.PageInformation;
        var requiredFunctionModels = pageInformation.RequiredFunctionModels;

        if (requiredFunctionModels.Count == 0)
        {
            HasMissingFunctionModels = false;

            return;
        }

        var (foundFunctionModels, missingFunctionModels) = FindRequiredFunctionModels(pageExport);

        HandleFoundModels(pageExport, foundFunctionModels);
        HandleMissingModels(pageExport, missingFunctionModels);

        HasMissingFunctionModels = missingFunctionModels.Count != 0;
    }

    #endregion

    #region helper methods

    /// <summary>
    /// A hit in SimulationModels whose stored value is null returns false without the warning,
    /// which is logged only when the id is absent.
    /// </summary>
    private bool TryFindSimulationModel(RequiredModel requiredModel, [NotNullWhen(true)] out SimulationModelInfo? foundModel)
    {
        foundModel = null;

        if (_ResourceCacheService.SimulationModels.TryGetValue(requiredModel.ModelId, out foundModel))
        {
            return foundModel is not null;
        }

        _Logger.LogWarning($"Could not find required simulation model with id '{requiredModel.ModelId}' (type name: {requiredModel.ModelTypeName})");

        return false;
    }

    private FunctionModelSearchResult FindRequiredFunctionModels(EditorPageExport pageExport)
    {
        var pageInformation = pageExport.PageInformation;
        var requiredFunctionModels = pageInformation.RequiredFunctionModels;

        var foundFunctionModels = new Dictionary<Guid, FoundFunctionModel>();
        var missingFunctionModels = new Dictionary<Guid, MissingFunctionModel>();

        // Each required model goes into exactly one dictionary; a ModelId repeated in the required
        // list makes Dictionary.Add throw ArgumentException.
        foreach (var requiredModel in requiredFunctionModels)
        {
            var modelId = requiredModel.ModelId;

            // Found and missing models share the ImportFunctionModel base, so the export's model
            // data is attached in one place for both.
            ImportFunctionModel importModel;

            if (TryFindSimulationModel(requiredModel, out var modelData))
            {
                var foundModel = new FoundFunctionModel
                {
                    TypeName = requiredModel.ModelTypeName,
                    ModelId = modelId,
                    ModelData = modelData,
                };

                foundFunctionModels.Add(modelId, foundModel);

                importModel = foundModel;
            }
            else // model data is NULL
            {
                var missingModel = new MissingFunctionModel
                {
                    TypeName = requiredModel.ModelTypeName,
                    ModelId = modelId
                };

                missingFunctionModels.Add(modelId, missingModel);

                importModel = missingModel;
            }

            // The first export entry with the same id wins; when none exists, ExportModelData
            // keeps the value it was constructed with.
            var exportModelData = pageExport.FunctionModels.FirstOrDefault(x => x.ModelId == modelId);

            if (exportModelData is not null)
            {
                importModel.ExportModelData = exportModelData;
            }
        }

        var searchResult = new FunctionModelSearchResult(foundFunctionModels, missingFunctionModels);

        return searchResult;
    }

    /// <summary>
    /// Same found/missing split as for function models, but no export model data is attached to
    /// variable models.
    /// </summary>
    private VariableModelSearchResult FindRequiredVariableModels(EditorPageExport pageExport)
    {
        var pageInformation = pageExport.PageInformation;
        var requiredVariableModels = pageInformation.RequiredVariableModels;

        var foundVariableModels = new Dictionary<Guid, FoundVariableModel>();
        var missingVariableModels = new Dictionary<Guid, MissingVariableModel>();

        foreach (var requiredModel in requiredVariableModels)
        {
            var modelId = requiredModel.ModelId;

            if (TryFindSimulationModel(requiredModel, out var modelData))
            {
                var importModel = new FoundVariableModel
                {
                    TypeName = requiredModel.ModelTypeName,
                    ModelId = modelId,
                    ModelData = modelData,
                };

                foundVariableModels.Add(modelId, importModel);
            }
            else
            {
                var missingModel = new MissingVariableModel
                {
                    TypeName = requiredModel.ModelTypeName,
                    ModelId = modelId
                };

                missingVariableModels.Add(modelId, missingModel);
            }
        }

        return new VariableModelSearchResult(foundVariableModels, missingVariableModels);
    }

    private void HandleFoundModels(EditorPageExport pageExport, Dictionary<Guid, FoundFunctionModel> foundModels)
    {
        var importFunctionModelGroups = new List<ImportFunctionModelGroup>();

        var itemCache = pageExport.ItemCache;
        var macroItemData = itemCache.MacroData;

        // Macro items are grouped by ModelID once, so each found model's items are fetched by a
        // single dictionary lookup instead of rescanning the cache.
        var groupedItems = macroItemData.Select(x => x.Value).GroupBy(x => x.ModelID).ToDictionary(x => x.Key, x => x);

        // Example: found models A and B, with A owning three macro items and B none, yield two
        // groups; A holds three ImportFunctions and B an empty ItemsForModel, since a group is
        // added even without items.
        foreach (var (modelId, foundModel) in foundModels)
        {
            var modelGroup = new ImportFunctionModelGroup
            {
                ModelId = modelId,
                ModelInfo = foundModel.ModelData,
            };

            if (groupedItems.TryGetValue(modelId, out var items))
            {
                foreach (var item in items)
                {
                    var importFunction = new ImportFunction
                    {
                        ItemData = item,
                    };

                    modelGroup.ItemsForModel.Add(importFunction);
                }
            }

            importFunctionModelGroups.Add(modelGroup);
        }

        ImportFunctions.AddRange(importFunctionModelGroups);
    }

    private void HandleFoundModels(EditorPageExport pageExport, Dictionary<Guid, FoundVariableModel> foundModels)
    {
        var importVariables = new List<ImportVariable>();

        var dataKonfigs = _CacheService.DataKonfigs;
        // Configuration names are the lookup key, compared with the default case-sensitive string
        // comparer; two configurations sharing an sName make ToDictionary throw.
        var dataConfigCache = dataKonfigs.ToDictionary(x => x.sName, x => x);

        foreach (var (modelId, foundModel) in foundModels)
        {
            // VariableData is filtered once per found model, so a variable carrying an id not
            // among the found models is skipped here.
            var variables = pageExport.VariableData.Where(x => x.ModelId == modelId);

            foreach (var variableData in variables)
            {
                var variableName = variableData.VariableName;
                var variableType = variableData.DataType;

                // Blank-named variables are dropped silently here, whereas the missing-model path
                // logs each one as an error.
                if (string.IsNullOrWhiteSpace(variableName))
                {
                    continue;
                }

                var importVariable = new ImportVariable
                {
                    Model = foundModel,
                    VariableName = variableName,
                    VariableType = variableType,
                };

                // ExistsInCache records only that a configuration with that name exists; the
                // variable's DataType is not compared against it.
                if (dataConfigCache.ContainsKey(variableName))
                {
                    importVariable.ExistsInCache = true;
                }

                importVariables.Add(importVariable);
            }
        }

        ImportVariables.AddRange(importVariables);
    }

    /// <summary>
    /// Missing function models receive the raw macro item data rather than ImportFunction wrappers.
    /// </summary>
    private void HandleMissingModels(EditorPageExport pageExport, Dictionary<Guid, MissingFunctionModel> missingModels)
    {
        var itemCache = pageExport.ItemCache;
        var macroItemData = itemCache.MacroData;

        var groupedItems = macroItemData.Select(x => x.Value).GroupBy(x => x.ModelID).ToDictionary(x => x.Key, x => x);

        foreach (var (modelId, missingModel) in missingModels)
        {
            if (!groupedItems.TryGetValue(modelId, out var items))
            {
                continue;
            }

            foreach (var item in items)
            {
                missingModel.ItemsForModel.Add(item);
            }
        }

        // Every missing model is reported, including those without any matching macro items.
        MissingFunctionModels.AddRange(missingModels.Values);
    }

    private void HandleMissingModels(EditorPageExport pageExport, Dictionary<Guid, MissingVariableModel> missingModels)
    {
        foreach (var (modelId, missingModel) in missingModels)
        {
            // The export's variables are attached to their missing model so they can be listed
            // alongside it, even though they cannot be imported.
            var variables = pageExport.VariableData.Where(x => x.ModelId == modelId);

            foreach (var variableData in variables)
            {
                var variableName = variableData.VariableName;

                if (string.IsNullOrWhiteSpace(variableName))
                {
                    _Logger.LogError("Found missing variable without valid name");

                    continue;
                }

                missingModel.ItemsForModel.Add(variableData);
            }
        }

        MissingVariableModels.AddRange(missingModels.Values);
    }

    #endregion
}

#endregion
