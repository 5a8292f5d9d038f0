using TorleLor.Shared.Constants;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents the configuration settings for a simulation model.
    /// This class stores the configuration data specific to a model entry
    /// and provides a utility for updating configurations.
    /// </summary>
    public class ModelConfig
    {
        /// <summary>
        /// Gets or sets the name of the model.
        /// </summary>
        /// <remarks>
        /// This property is used to uniquely identify the model and its configuration.
        /// </remarks>
        public required string ModelName { get; set; }

        /// <summary>
        /// Display name.
        /// </summary>
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the unique identifier for the model configuration.
        /// </summary>
        public Guid? ModelConfigID { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the model associated with this entry.
        /// </summary>
        /// <remarks>
        /// This value references the primary model this configuration is linked to.
        /// </remarks>
        public Guid? ModelID { get; set; }

        /// <summary>
        /// Gets or sets the collection of fixed values associated with the model configuration entry.
        /// </summary>
        public ICollection<FixValue>? FixValues { get; set; }

        /// <summary>
        /// Gets or sets the collection of monitor settings associated with this configuration.
        /// </summary>
        /// <remarks>
        /// The monitor settings define the criteria for monitoring specific properties,
        /// including whether the property or its result changes and how often it should
        /// be checked.
        /// </remarks>
        public ICollection<MonitorSetting>? MonitorSettings { get; set; }


        /// <summary>
        /// Optional link to the owning script config; the identifier allows the owner to be matched
        /// by name when the ID is unset.
        /// </summary>
        public ScriptConfig? ScriptConfig { get; set; }
        public Guid? ScriptConfigID { get; set; }
        public string? ScriptConfigIdentifier { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this model configuration is the default.
        /// </summary>
        public bool IsDefault { get; set; }

        /// <summary>
        /// Updates the current model configuration with values from another model configuration.
        /// </summary>
        /// <param name="other">
        /// The other model configuration containing values to update the current configuration with.
        /// </param>
        /// <remarks>
        /// Only the display name is taken over from the provided model configuration.
        /// </remarks>
        public void Update(ModelConfig other)
        {
            // Only DisplayName is copied; the name, IDs, fixed values, monitor settings and
            // IsDefault remain unchanged. If other is null, this throws NullReferenceException.
            DisplayName = other.DisplayName;
        }

    }
}
