/*
 * Removal entry for a macro item and its connections, typed RemovedFunction.
 */
using TorleLor.Editor.Interfaces;

namespace TorleLor.Editor.Models.History;

public class RemovedMacroItem : RemovedModelElement
{
    public RemovedMacroItem(
        IMacroEditorItem item,
        List<IIOConnection>? removedConnections = null) : base(item, removedConnections) { }

}
