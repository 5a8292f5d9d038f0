namespace TorleLor.Editor.Interfaces;

/// <summary>
/// A macro placed in the editor that is shown as the image of its model, with its inputs and
/// outputs.
/// </summary>
public interface IImageMacroEditorItem : IMacroEditorItem, IIOElementContainer
{
}
