using TorleLor.Shared.Enums;
using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a monitor setting associated with a model configuration.
    /// </summary>
    public class MonitorSetting
    {
        /// <summary>
        /// Gets or sets the name of the property being monitored.
        /// </summary>
        /// <remarks>
        /// This property is required and specifies the specific attribute or field that will be monitored.
        /// </remarks>
        public required string PropertyName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the property change should be monitored.
        /// </summary>
        public bool MonitorPropertyChanged { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the property should be monitored based on a time condition.
        /// </summary>
        public bool MonitorTimeBased { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the result of the simulation should be monitored.
        /// </summary>
        public bool MonitorSimulationResult { get; set; }

        /// <summary>
        /// Gets or sets the time-based resolution for monitoring.
        /// </summary>
        /// <remarks>
        /// This property specifies the resolution of the time-based monitoring, 
        /// such as being measured in minutes, hours, or days.
        /// </remarks>
        public TimeBasedTriggerType TimeBasedResolution { get; set; }

        /// <summary>
        /// Gets or sets the interval at which the monitoring should occur.
        /// </summary>
        public TimeSpan MonitorInterval { get; set; }

        /// <summary>
        /// The owning config is optional because ModelConfigID is nullable, so this navigation can
        /// be null despite its type.
        /// </summary>
        public ModelConfig ModelConfig { get; set; } = null!;

        public Guid? ModelConfigID { get; set; }
        /// <summary>
        /// Both the DataType object and its name are required on creation, so they must be given
        /// together and kept consistent.
        /// </summary>
        public required DataType DataType { get; set; }
        public required string DataTypeName { get; set; }
    }
}
