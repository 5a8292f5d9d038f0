/*
 * Shared base for copy- and cut-and-paste entries: it copies the pasted items and lines into lists
 * at construction and offers the undo step that removes them again.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;

namespace TorleLor.Editor.Models.History;

public abstract class CopyCutAndPaste : EditorActionHistoryItem
{
    public CopyCutAndPasteAction CopyCutAction { get; protected set; }

    public List<EditorItemAndPosition> PastedEditorItems { get; } = [];
    public List<IIOConnection> PastedEditorLines { get; } = [];

    protected CopyCutAndPaste(
        IEnumerable<EditorItemAndPosition> addedEditorItems,
        IEnumerable<IIOConnection> addedEditorLines)
    {
        PastedEditorItems.AddRange(addedEditorItems);
        PastedEditorLines.AddRange(addedEditorLines);
    }

    protected async Task UndoPastedItems(IEditorWorkspace workspace)
    {
        var items = PastedEditorItems.Select(static x => x.Item);
        // Pasted connections are removed before the pasted items; the item selection above is lazy
        // and is only enumerated inside RemoveWorkspaceItems.
        workspace.RemoveConnections(PastedEditorLines, RemoveMultipleConnectionsItemArgs.Undo);
        await workspace.RemoveWorkspaceItems(items, RemoveMultipleWorkspaceItemsArgs.Undo);
    }
}
