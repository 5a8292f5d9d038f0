/*
 * Macro editor options; Default returns one shared instance with eraser mode enabled.
 */
namespace TorleLor.Editor.Models;

public class MacroEditorSettings
{
    public bool EnableEraserMode { get; set; }

    public static MacroEditorSettings Default { get; } = new()
    {
        EnableEraserMode = true
    };

    public MacroEditorSettings() { }
}
