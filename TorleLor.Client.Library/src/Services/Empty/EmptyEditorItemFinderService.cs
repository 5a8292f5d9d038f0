/*
 * Implements IEditorItemFinderService with lookups that find nothing: each method finishes at once
 * and returns an empty collection or a default-constructed result.
 */
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Empty;

public class EmptyEditorItemFinderService : IEditorItemFinderService
{

    public async Task<ICollection<MacroLocation>> FindCachedMacroLocations()
    {
        await Task.CompletedTask;
        return [];
    }

    /// <summary>
    /// A new empty dictionary, so callers looping over it do no work.
    /// </summary>
    public async Task<Dictionary<EditorMacro, List<MacroLocation>>> FindCachedMacrosWithMultipleLocations()
    {
        await Task.CompletedTask;
        return [];
    }

    public async Task<List<EditorMacro>> FindCachedMacrosWithoutLocation()
    {
        await Task.CompletedTask;
        return [];
    }

    public async Task<EditorItemFinderResult> FindLocations()
    {
        await Task.CompletedTask;
        // Built with its parameterless constructor and not filled in here.
        return new EditorItemFinderResult();
    }
}
