/*
 * Defines an export record for a data-configuration variable, and an extension method that builds
 * it from the item and its simulation model.
 */
using SiMon_Classes;
using TorleLor.Client.Library.Models;

namespace TorleLor.Editor.Models
{
    public class ExportVariableData
    {
        public Guid ModelId { get; set; }
        public string ModelTypeName { get; set; }
        public string VariableName { get; set; }
        public clsDataKonfig.DataKonfigTyp DataType { get; set; }

        public ExportVariableData()
        {
        }
    }

    public static class ExportVariableDataExtensions
    {
        public static ExportVariableData ToExportData(this DataKonfigItemData datakonfigItemData, SimulationModelInfo simulationModelInfo)
        {
            // The model id comes from the item itself and only the type name from
            // simulationModelInfo. DataType is always EINGABE, whatever the item holds.
            var export = new ExportVariableData
            {
                ModelId = datakonfigItemData.ModelID,
                ModelTypeName = simulationModelInfo.TypeName,
                VariableName = datakonfigItemData.DataKonfigSName,
                DataType = clsDataKonfig.DataKonfigTyp.EINGABE
            };

            return export;
        }
    }
}
