/*
 * Instruction that copies a macro's names and template name from MacroItemData and also keeps the
 * data item itself.
 */
using SiMon_Classes;
using TorleLor.Shared.Models;

namespace TorleLor.Editor.Models.Instructions
{
    public class CreateMacro
        : Instruction
    {
        public CreateMacro(MacroItemData macroData)
        {
            MacroSName = macroData.MacroSName;
            // DisplayName and MacroDescription fall back to MacroSName only when null; an empty
            // string is kept as is.
            DisplayName = macroData.DisplayName ?? macroData.MacroSName;
            MacroDescription = macroData.ItemDescription ?? macroData.MacroSName;
            MacroTemplateSName = macroData.MacroTemplateSName;
            DataItem = macroData;
        }

        public string MacroSName { get; }

        public string DisplayName { get; }

        public string MacroDescription { get; }

        public string MacroTemplateSName { get; }

        public MacroItemData DataItem { get; }
    }
}
