/*
 * Removal entry for a data item and its connections, typed RemovedVariable by the base.
 */
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Models.History;

public class RemovedDataKonfigItem : RemovedModelElement
{
    public RemovedDataKonfigItem(
        IDataKonfigEditorItem item,
        List<IIOConnection>? removedConnections = null) : base(item, removedConnections) { }    
}
