/*
 * Bundles the optional data-config and macro results of a model-id search and answers whether IDs
 * were assigned or items are missing. A null sub-result counts as nothing found and nothing
 * missing.
 */
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public class ModelIdFinderPageResult
{
    public bool ResultsAreValid { get; }
    public ModelIdFinderResult<DataKonfigItemData>? DataKonfigs { get; }
    public ModelIdFinderResult<MacroItemData>? Macros { get; }

    /// <summary>
    /// Leaves both results null and ResultsAreValid false; only InvalidResult uses this.
    /// </summary>
    private ModelIdFinderPageResult()
    {
        ResultsAreValid = false;
    }

    public ModelIdFinderPageResult(ModelIdFinderResult<DataKonfigItemData>? datakonfigs, ModelIdFinderResult<MacroItemData>? macros)
    {
        Macros = macros;
        DataKonfigs = datakonfigs;
        ResultsAreValid = true;
    }

    /// <summary>
    /// Each access builds a new instance.
    /// </summary>
    public static ModelIdFinderPageResult InvalidResult { get => new ModelIdFinderPageResult(); }

    /// <summary>
    /// True when either sub-result reports assigned IDs.
    /// </summary>
    public bool FoundAndAssignedModelIds() => (Macros?.FoundAndAssignedIds() ?? false) || (DataKonfigs?.FoundAndAssignedIds() ?? false);

    public bool HasMissingItems()
    {
        bool checkDataKonfigNotFoundModelIDs = HasMissingDataKonfigs();
        bool checkMacroNotFoundModelIDs = HasMissingMacros();

        return checkDataKonfigNotFoundModelIDs || checkMacroNotFoundModelIDs;
    }

    public bool HasMissingMacros()
    {
        // With Macros null, the lifted comparison null > 0 yields false.
        return Macros?.NotFoundModelId.Count > 0;
    }

    public bool HasMissingDataKonfigs()
    {
        return DataKonfigs?.NotFoundModelId.Count > 0;
    }

    /// <summary>
    /// Copies into a new list, so callers get an empty list rather than null when nothing is
    /// missing.
    /// </summary>
    public IEnumerable<DataKonfigItemData> GetMissingDataKonfigs()
    {
        var result = new List<DataKonfigItemData>();

        var missingDataKonfigs = DataKonfigs?.NotFoundModelId;
        if (missingDataKonfigs != null) result.AddRange(missingDataKonfigs);

        return result;
    }

    public IEnumerable<MacroItemData> GetMissingMacros()
    {
        var result = new List<MacroItemData>();
        var missingMacros = Macros?.NotFoundModelId;
        if (missingMacros != null) result.AddRange(missingMacros);
        return result;
    }
}
