/*
 * Undo-history entry for an added IMacroEditorItem, which AddedItem maps to AddedFunction; the new
 * Item only narrows the type.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;


namespace TorleLor.Editor.Models.History
{
    public class AddedMacroItem
        : AddedModelElement
    {
        public AddedMacroItem(IMacroEditorItem item)
            : base(item)
        {
            Item = item;
        }

        public new IMacroEditorItem Item { get; }
    }
}
