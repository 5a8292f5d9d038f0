/*
 * Finds a model by type name, ignoring case under the invariant culture, and returns the first
 * match or null when none matches.
 */
using TorleLor.Client.Library.Models;

namespace TorleLor.Editor.Services;

public static class ModelIdFinderServiceExtensions
{
    public static SimulationModelInfo? FindModelByType(this IEnumerable<SimulationModelInfo> models, string typeName)
        => models.FirstOrDefault(x => x.TypeName.Equals(typeName, StringComparison.InvariantCultureIgnoreCase));
}
