/*
 * Workspace item contract: size, (X, Y) position, visual refresh, a nullable clone and filter
 * matching.
 */
namespace TorleLor.Editor.Interfaces;

public interface IEditorWorkspaceItem : IEditorItem
{
    void UpdateVisuals();
    IEditorWorkspaceItem? CreateClone();
    double ItemHeight { get; }
    double ItemWidth { get; }
    (double X, double Y) Position { get; }

    bool DoesFilterStringMatch(string filter);
}
