/*
 * Removal entry for an annotation; undo restores the item alone, with no connections.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.History;

public class RemovedAnnotation : RemovedItem
{
    public RemovedAnnotation(
        IAnnotationEditorItem item) : base(item) { }
}
