using TorleLor.Shared.Constants;
using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents the geographical coordinates associated with a finished simulation.
    /// </summary>
    public class GeoCoordinate
    {
        /// <summary>
        /// Required, so every coordinate must be created with an ID.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the latitude of the geographical coordinate.
        /// </summary>
        public double Latitude { get; set; } = DefaultConstants.Simulation.Latitude;

        /// <summary>
        /// Gets or sets the longitude of the geographical coordinate.
        /// </summary>
        public double Longitude { get; set; } = DefaultConstants.Simulation.Longitude;

        /// <summary>
        /// Reverse navigation property
        /// </summary>
        public FinishedSimulation FinishedSimulation { get; set; } = null!;
        /// <summary>
        /// Both owners are optional: a coordinate can hang off a finished run, a script config, or
        /// both.
        /// </summary>
        public Guid? FinishedSimulationID { get; set; }

        /// <summary>
        /// The navigation is typed non-null, but ScriptConfigID is nullable, so this can be null.
        /// </summary>
        public ScriptConfig ScriptConfig { get; set; } = null!;
        public Guid? ScriptConfigID { get; set; }
       
        /// <summary>
        /// Kept next to ScriptConfigID, so the coordinate can name its script config without
        /// loading it.
        /// </summary>
        public string ScriptConfigIdentifier { get; set; } = null!;

    }

}
