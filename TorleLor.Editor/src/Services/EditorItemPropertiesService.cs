/*
 * Finds display data for a macro template by turning it into a model id with
 * SimulationModelDataService.GetModelId and looking that id up in the display cache service. Image
 * path and size come from its ModelDisplayData dictionary, and input and output lists come from
 * its ModelIOData dictionary. Every method returns false when the id is Guid.Empty or is not a key
 * in the dictionary it reads. Each out value is set to a default before the first early return, so
 * a failed call yields null, (0, 0) or an empty list. The class keeps no state beyond the cache
 * service, and it reads the dictionaries from it on each call.
 */
using System.Diagnostics.CodeAnalysis;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Shared.DTO;

namespace TorleLor.Editor.Services;

/// <summary>
/// Handles retrieving properties of an editor item in a consistent way
/// </summary>
public class EditorItemPropertiesService(
    IModelDisplayCacheService imageCacheService)
    : IEditorItemPropertiesService
{
    /// <summary>
    /// The dictionaries are fetched from this service inside every method rather than kept in
    /// fields.
    /// </summary>
    private readonly IModelDisplayCacheService _DisplayCacheService = imageCacheService;

    #region Image
    /// <inheritdoc cref="HasImageData(clsMacroVorlage)"/>
    public bool HasImageData(clsMacroVorlage template)
    {
        var modelId = SimulationModelDataService.GetModelId(template);
        // Guid.Empty marks a template without a model, so it is reported as having no image
        // without touching the cache.
        if (modelId == Guid.Empty) return false;

        var displayData = _DisplayCacheService.ModelDisplayData;

        return displayData.TryGetValue(modelId, out var _);
    }

    /// <inheritdoc cref="TryGetImageUri(clsMacroVorlage, out Uri?)"/>
    public bool TryGetImageUri(clsMacroVorlage template, [NotNullWhen(true)] out Uri? uri)
    {
        // Assigned before any return so every false path leaves null, which matches the
        // NotNullWhen(true) contract.
        uri = null;

        var modelId = SimulationModelDataService.GetModelId(template);
        if (modelId == Guid.Empty) return false;

        var displayDataDict = _DisplayCacheService.ModelDisplayData;
        if (!displayDataDict.TryGetValue(modelId, out var displayData)) return false;

        // UriKind.Absolute makes the Uri constructor throw UriFormatException if the cached path
        // is not an absolute URI, instead of returning false.
        uri = new Uri(displayData.Path, UriKind.Absolute);

        return true;
    }

    /// <inheritdoc cref="TryGetImageDimensions(clsMacroVorlage, out (int WITH, int HEIGHT))"/>
    public bool TryGetImageDimensions(clsMacroVorlage template, out (int width, int height) dimension)
    {
        dimension = (0, 0);

        var modelId = SimulationModelDataService.GetModelId(template);
        if (modelId == Guid.Empty) return false;

        var displayDataDict = _DisplayCacheService.ModelDisplayData;
        if (!displayDataDict.TryGetValue(modelId, out var displayData)) return false;

        int width = displayData.Width;
        int height = displayData.Height;
        dimension = (width, height);

        return true;
    }
    #endregion Image

    #region IO
    /// <inheritdoc cref="TryGetInputDisplayData(clsMacroVorlage, out List{IOData}?)"/>
    public bool TryGetInputDisplayData(clsMacroVorlage template, out List<IOData> data)
    {
        // A new list is returned, so a failed lookup gives an empty list rather than null.
        // AddRange copies the cached inputs into it, so changing the returned list does not change
        // the cached list.
        data = [];

        var modelId = SimulationModelDataService.GetModelId(template);
        if (modelId == Guid.Empty) return false;

        var modelIoDataDict = _DisplayCacheService.ModelIOData;
        if (!modelIoDataDict.TryGetValue(modelId, out var displayData)) return false;

        data.AddRange(displayData.Inputs);

        return true;
    }

    /// <inheritdoc cref="TryGetOutputDisplayData(clsMacroVorlage, out List{IOData}?)"/>
    public bool TryGetOutputDisplayData(clsMacroVorlage template, out List<IOData> data)
    {
        // Same pattern as the input lookup, copying Outputs instead of Inputs.
        data = [];

        var modelId = SimulationModelDataService.GetModelId(template);
        if (modelId == Guid.Empty) return false;

        var modelIoDataDict = _DisplayCacheService.ModelIOData;
        if (!modelIoDataDict.TryGetValue(modelId, out var displayData)) return false;

        data.AddRange(displayData.Outputs);

        return true;
    }
    #endregion IO
}
