/*
 * Pairs an EditorItemAndPosition with a list of connections; a null argument leaves the list
 * empty, and record equality compares that list by reference.
 */
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Models.History;

public record RemovedItemData
{
    public EditorItemAndPosition Item { get; }
    public List<IIOConnection> RemovedConnections { get; } = new();

    public RemovedItemData(
        EditorItemAndPosition item,
        List<IIOConnection>? removedConnections = null)
    {
        Item = item;
        if(removedConnections is not null)
            RemovedConnections.AddRange(removedConnections);
    }
}
