namespace TorleLor.Editor.Interfaces;

/// <summary>
/// The drawn line of a connection between two IO elements in the editor.
/// </summary>
public interface IConnectionEditorItem : IEditorItem
{
}
