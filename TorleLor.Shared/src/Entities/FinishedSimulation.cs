using TorleLor.Shared.Constants;
using System;
using System.Text.Json.Serialization;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a finished simulation with its completion status and timing information.
    /// </summary>
    public class FinishedSimulation
    {
        /// <summary>
        /// Not required, unlike most IDs here; left as Guid.Empty unless set.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Plain Guid references with no navigation property in this class.
        /// </summary>
        public Guid RunnerID { get; set; }

        /// <summary>
        /// Id of the associated Simulation configuration.
        /// </summary>
        public Guid SimulationID { get; set; }

        public Guid GroupID { get; set; }

        /// <summary>
        /// Inverse of GeoCoordinate.FinishedSimulation; null until loaded.
        /// </summary>
        public GeoCoordinate GeoCoordinate { get; set; } = null!;

        /// <summary>
        /// Gets or sets the failure reason of the simulation, if it was unsuccessful.
        /// </summary>
        /// <remarks>
        /// This property can be used to provide additional information about the reason for the simulation failure,
        /// which can be useful for debugging and analysis purposes.
        /// </remarks>
        public string FailureReason { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to empty rather than null, as FailureReason does.
        /// </summary>
        public string ConfigurationName { get; set; } = string.Empty;

        /// <summary>
        /// Indicates if the simulation was successful or not.
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// Indicates the date/time when the simulation has been started.
        /// </summary>
        public DateTime Started { get; set; }

        /// <summary>
        /// Indicates the date/time when the simulation has been finished.
        /// </summary>
        public DateTime Finished { get; set; }

        /// <summary>
        /// The simulated period, kept apart from the wall-clock Started and Finished times.
        /// </summary>
        public DateTime SimulatedDateFrom { get; set; }

        public DateTime SimulatedDateTo { get; set; }

        /// <summary>
        /// Stored as a single string and defaults to empty.
        /// </summary>
        public string RangeValues { get; set; } = string.Empty;
    }
}
