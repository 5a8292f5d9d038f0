/*
 * Instruction carrying the source and target DK names and a Guid connection ID for creating a
 * custom trigger macro; it holds data only.
 */
using System;

namespace TorleLor.Editor.Models.Instructions
{
    public class CreateCustomTriggerMacro
        : Instruction
    {
        public string ValueSourceDKName { get; }

        public string ValueTargetDKName { get; }

        public Guid ConnectionID { get; }

        public CreateCustomTriggerMacro(string valueSourceDKName, string valueTargetDKName, Guid connectionID)
        {
            ValueTargetDKName = valueTargetDKName;
            ValueSourceDKName = valueSourceDKName;
            ConnectionID = connectionID;
        }
    }
}
