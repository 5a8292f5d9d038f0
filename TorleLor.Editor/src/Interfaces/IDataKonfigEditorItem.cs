/*
 * Datakonfig workspace item with a settable display name and read-only flag.
 */
namespace TorleLor.Editor.Interfaces;

public interface IDataKonfigEditorItem : IEditorWorkspaceItem, IEditorItem
{
    string DisplayName { get; set; }
    bool IsReadOnly { get; set; }
}
