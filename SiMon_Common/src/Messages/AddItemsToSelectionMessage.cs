/*
 * Carries a selection and optional preselected items; the constructor copies each list into a new
 * one, so a null argument yields an empty list and later edits to the caller's lists don't show
 * here.
 */
using SiMon_Common.Interfaces;
using System.Collections.Generic;

namespace SiMon_Common.Messages
{
    public class AddItemsToSelectionMessage : IMessage
    {
        public List<string> Selection { get; }
        public List<string> PreselectedItems { get; }

        public AddItemsToSelectionMessage(List<string> selection, List<string> preselectedItems = null)
        {
            Selection = new();
            if (selection is not null) Selection.AddRange(selection);

            PreselectedItems = new();
            if (preselectedItems is not null) PreselectedItems.AddRange(preselectedItems);
        }
    }
}
