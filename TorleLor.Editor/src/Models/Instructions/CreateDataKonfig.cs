/*
 * Instruction holding the DKS name and DataKonfigTyp of a data konfig to create; IsMacroDataKonfig
 * is true unless the caller passes false.
 */
using SiMon_Classes;


namespace TorleLor.Editor.Models.Instructions
{
    public class CreateDataKonfig
        : Instruction
    {
        public CreateDataKonfig(string dKSName, clsDataKonfig.DataKonfigTyp dataKonfigType, bool isMacroDataKonfig = true)
        {
            DKSName = dKSName;
            DataKonfigType = dataKonfigType;
            IsMacroDataKonfig = isMacroDataKonfig;
        }

        public string DKSName { get; }

        public clsDataKonfig.DataKonfigTyp DataKonfigType { get; }

        public bool IsMacroDataKonfig { get; }
    }
}
