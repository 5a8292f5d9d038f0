/*
 * Collects found and not-found model IDs, and counts as a success when at least one ID was found.
 */
using SiMon_Classes;

namespace TorleLor.Editor.Models;

public class ModelIdFinderResult<T>
{
    public List<T> FoundModelIds { get; } = [];
    public List<T> NotFoundModelId { get; } = [];

    public bool FoundAndAssignedIds() => FoundModelIds.Count > 0;
}
