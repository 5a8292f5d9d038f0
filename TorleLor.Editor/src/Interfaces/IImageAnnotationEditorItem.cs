namespace TorleLor.Editor.Interfaces;

/// <summary>
/// An image annotation placed in the editor.
/// </summary>
public interface IImageAnnotationEditorItem : IAnnotationEditorItem
{
}
