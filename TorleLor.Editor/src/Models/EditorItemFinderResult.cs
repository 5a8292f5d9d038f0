/*
 * Sorts cached macros by how many locations were found for each: exactly one, none or several.
 * HasMacrosOutOfSync is true whenever the none or several group is non-empty.
 */
using SiMon_Classes;
using System.Collections.Generic;

namespace TorleLor.Editor.Models
{
    public class EditorItemFinderResult
    {
        public bool HasMacrosOutOfSync => CachedMacrosWithoutLocation.Count > 0 || CachedMacrosWithMultipleLocations.Count > 0;

        public Dictionary<EditorMacro, MacroLocation> CachedMacrosWithSingleLocations { get; init; } = [];

        public List<EditorMacro> CachedMacrosWithoutLocation { get; init; } = [];

        public Dictionary<EditorMacro, List<MacroLocation>> CachedMacrosWithMultipleLocations { get; init; } = [];
    }

}
