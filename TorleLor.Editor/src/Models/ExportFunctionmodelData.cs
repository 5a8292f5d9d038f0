/*
 * Defines a flat export record for a simulation model, and an extension method that fills it from
 * SimulationModelInfo.
 */
using TorleLor.Client.Library.Models;
using System;
using System.Collections.Generic;

namespace TorleLor.Editor.Models
{
    public class ExportFunctionModelData
    {
        public Guid ModelId { get; set; }
        public string Name { get; set; }
        public string TypeName { get; set; }
        public string? Description { get; set; }
        public string? MetaData { get; set; }
        /// <summary>
        /// Initialized to an empty list so ToExportData can append tags directly.
        /// </summary>
        public List<string> ModelTags { get; set; } = new List<string>();

        public ExportFunctionModelData()
        {
        }
    }

    public static class ExportFunctionModelDataExtensions
    {
        public static ExportFunctionModelData ToExportData(this SimulationModelInfo simulationModelInfo)
        {
            var export = new ExportFunctionModelData
            {
                ModelId = simulationModelInfo.SimulationModelId,
                Name = simulationModelInfo.Name,
                TypeName = simulationModelInfo.TypeName,
                Description = simulationModelInfo.Description,
                MetaData = simulationModelInfo.MetaData,
            };

            // Tags are copied into the record's own list rather than sharing the source list, so
            // later edits to one list do not affect the other.
            export.ModelTags.AddRange(simulationModelInfo.ModelTags);
            return export;
        }
    }
}
