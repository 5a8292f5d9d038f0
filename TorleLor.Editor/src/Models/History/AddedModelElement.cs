/*
 * Base for AddedDataKonfigItem and AddedMacroItem; it keeps AddedItem's default hasDetails of
 * true.
 */
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models.Arguments;
using TorleLor.Shared.Enums;


namespace TorleLor.Editor.Models.History
{
    public abstract class AddedModelElement : AddedItem
    {
        protected AddedModelElement(IEditorWorkspaceItem item)
            : base(item)
        {
        }
    }
}
