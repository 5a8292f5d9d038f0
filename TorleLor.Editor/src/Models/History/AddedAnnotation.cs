/*
 * Undo-history entry for an added annotation; it passes hasDetails false, and it inherits undo and
 * logging from AddedItem.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;


namespace TorleLor.Editor.Models.History
{
    public class AddedAnnotation
        : AddedItem
    {
        public AddedAnnotation(IAnnotationEditorItem item)
            : base(item, hasDetails: false)
        {
        }
    }
}
