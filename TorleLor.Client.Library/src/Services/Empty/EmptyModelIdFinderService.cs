using System.Diagnostics.CodeAnalysis;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// A finder that never searches: no model id is ever found, and a page gives the invalid result.
/// </summary>
public class EmptyModelIdFinderService : IModelIdFinderService
{
    public bool TryFindMissingModelId(DataKonfigItemData item, [NotNullWhen(true)] out Guid? modelId)
    {
        modelId = null;
        return false;
    }

    public bool TryFindMissingModelId(MacroItemData item, [NotNullWhen(true)] out Guid? modelId)
    {
        modelId = null;
        return false;
    }

    public ModelIdFinderPageResult TryFindMissingModelIds(EditorPage page) => ModelIdFinderPageResult.InvalidResult;

    public ModelIdFinderResult<DataKonfigItemData> TryFindMissingModelIds(IEnumerable<DataKonfigItemData> items) => new();

    public ModelIdFinderResult<MacroItemData> TryFindMissingModelIds(IEnumerable<MacroItemData> items) => new();
}
