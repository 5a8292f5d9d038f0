/*
 * Asynchronously creates workspace items for a datakonfig (optionally read-only), a macro
 * template, a text annotation or an image file; each result may be null.
 */
using SiMon_Classes;

namespace TorleLor.Editor.Interfaces.Services;

public interface IEditorItemCreationService
{
    Task<IEditorWorkspaceItem?> CreateDatakonfigItem(clsDataKonfig dk, bool isReadOnly = false);
    Task<IEditorWorkspaceItem?> CreateMacroItem(clsMacroVorlage macroTemplate);
    Task<IEditorWorkspaceItem?> CreateTextAnnotationItem();
    Task<IEditorWorkspaceItem?> CreateImageAnnotationItem(string fileName);
}
