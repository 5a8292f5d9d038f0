using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a parameter for a script execution.
    /// </summary>
    /// <remarks>
    /// This class captures a specific configuration or instance of a script's parameters,
    /// including its identifier and the associated model configurations.
    /// </remarks>
    public class ScriptConfig
    {
        /// <summary>
        /// Gets or sets the identifier of the script.
        /// </summary>
        /// <remarks>
        /// This value is required and uniquely identifies the script.
        /// </remarks>
        public required string Identifier { get; set; }

        /// <summary>
        /// SimDef identifier for database storage.
        /// </summary>
        public Guid DefinitionConfigID { get; set; }

        /// <summary>
        /// Gets or sets the collection of model configurations.
        /// </summary>
        public ICollection<ModelConfig>? ModelConfigs { get; set; }

        /// <summary>
        /// Inverse of GeoCoordinate.ScriptConfig; null until loaded.
        /// </summary>
        public GeoCoordinate GeoCoordinate { get; set; } = null!;

        /// <summary>
        /// Owning simulation definition; SimulationDefinitionID is non-nullable, so every config
        /// has one.
        /// </summary>
        public SimulationDefinitionEntry SimulationDefinition { get; set; } = null!;
        public Guid SimulationDefinitionID { get; set; }

        /// <summary>
        /// Indicates whether this configuration is the default.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// DateTime.MinValue marks dates that have not been set yet.
        /// </summary>
        public DateTime StartDate { get; set; } = DateTime.MinValue;
        public DateTime EndDate { get; set; } = DateTime.MinValue;
    }
}
