/*
 * Asynchronously finds where cached macros are placed, which have several locations, which have
 * none, and an overall finder result.
 */
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorItemFinderService
{
    Task<ICollection<MacroLocation>> FindCachedMacroLocations();
    Task<Dictionary<EditorMacro, List<MacroLocation>>> FindCachedMacrosWithMultipleLocations();
    Task<List<EditorMacro>> FindCachedMacrosWithoutLocation();
    Task<EditorItemFinderResult> FindLocations();
}
