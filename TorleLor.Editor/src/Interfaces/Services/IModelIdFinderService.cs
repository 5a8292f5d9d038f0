/*
 * Looks for missing model ids on datakonfig and macro item data. It works singly in Try form, or
 * in bulk for a page or an item list, and returns result objects. NotNullWhen(true) makes the out
 * Guid? non-null whenever a single lookup returns true.
 */
using System.Diagnostics.CodeAnalysis;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using DataKonfigItemData = TorleLor.Editor.Models.DataKonfigItemData;

namespace TorleLor.Editor.Interfaces.Services;

public interface IModelIdFinderService
{
    bool TryFindMissingModelId(DataKonfigItemData item, [NotNullWhen(true)] out Guid? modelId);
    bool TryFindMissingModelId(MacroItemData item, [NotNullWhen(true)] out Guid? modelId);
    ModelIdFinderPageResult TryFindMissingModelIds(EditorPage page);
    ModelIdFinderResult<DataKonfigItemData> TryFindMissingModelIds(IEnumerable<DataKonfigItemData> items);
    ModelIdFinderResult<MacroItemData> TryFindMissingModelIds(IEnumerable<MacroItemData> items);
}
