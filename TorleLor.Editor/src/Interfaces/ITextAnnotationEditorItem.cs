namespace TorleLor.Editor.Interfaces;

/// <summary>
/// A text annotation placed in the editor; it reports edits of its text and size through the
/// <see cref="IAnnotationItem"/> events.
/// </summary>
public interface ITextAnnotationEditorItem : IAnnotationEditorItem, IAnnotationItem
{
}
