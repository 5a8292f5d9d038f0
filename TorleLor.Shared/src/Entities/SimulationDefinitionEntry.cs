using TorleLor.Shared.Constants;
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents the definition of a specific simulation.
    /// This class encapsulates information about the editor pages and script configurations of the simulation.
    /// </summary>
    public class SimulationDefinitionEntry
    {
        /// <summary>
        /// Gets or sets the unique identifier for the simulation definition.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the identifier for the simulation definition.
        /// The identifier uniquely identifies the simulation across states and components.
        /// </summary>
        public required string Identifier { get; set; }

        /// <summary> 
        /// Gets or sets the description of the simulation.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Starts empty rather than null, so it can be enumerated safely, unlike ScriptConfigs.
        /// </summary>
        public ICollection<SimulationEditorPage> Pages { get; set; } = [];

        /// <summary>
        /// Null when not loaded or when none are set.
        /// </summary>
        public ICollection<ScriptConfig>? ScriptConfigs { get; set; }

    }

}
