namespace TorleLor.Editor.Interfaces;

/// <summary>
/// A macro placed in the editor with its own visualisation.
/// </summary>
public interface ICustomVisuMacroEditorItem : IMacroEditorItem
{
}
