/*
 * Undo-history entry for an added IDataKonfigEditorItem, which AddedItem maps to AddedVariable;
 * the new Item only narrows the type.
 */
using TorleLor.Editor.Interfaces;


namespace TorleLor.Editor.Models.History
{
    public class AddedDataKonfigItem
        : AddedModelElement
    {
        public AddedDataKonfigItem(IDataKonfigEditorItem item)
            : base(item)
        {
            Item = item;
        }

        public new IDataKonfigEditorItem Item { get; }
    }
}
