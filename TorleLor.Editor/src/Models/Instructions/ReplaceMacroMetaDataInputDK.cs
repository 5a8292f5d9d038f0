/*
 * Instruction holding a macro's data, an input IO item and a replacement value; it carries data
 * only.
 */
namespace TorleLor.Editor.Models.Instructions
{
    public class ReplaceMacroMetaDataInputDK
        : Instruction
    {
        public ReplaceMacroMetaDataInputDK(MacroItemData macroItem, IOItemData inputIO, string replaceValue)
        {
            MacroItem = macroItem;
            InputIO = inputIO;
            ReplaceValue = replaceValue;
        }

        public MacroItemData MacroItem { get; }

        public IOItemData InputIO { get; }

        public string ReplaceValue { get; }
    }
}
