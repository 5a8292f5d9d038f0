/*
 * Internal instruction holding source and target DK names and a connection ID; unlike
 * CreateCustomTriggerMacro, the ID here is a string.
 */
namespace TorleLor.Editor.Models.Instructions
{
    class CreateFormulaForDKValueChange
        : Instruction
    {
        public string ValueSourceDKName { get; }

        public string ValueTargetDKName { get; }

        public string ConnectionID { get; }

        public CreateFormulaForDKValueChange(string valueSourceDKName, string valueTargetDKName, string connectionID)
        {
            ValueTargetDKName = valueTargetDKName;
            ValueSourceDKName = valueSourceDKName;
            ConnectionID = connectionID;
        }
    }
}
