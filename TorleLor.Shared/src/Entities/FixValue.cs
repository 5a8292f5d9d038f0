using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a fix value with its associated data type.
    /// </summary>
    public class FixValue
    {

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        /// <remarks>
        /// This field is required.
        /// </remarks>
        public required string PropertyName { get; set; }

        /// <summary>
        /// bool Value (bool as bool?) that is fix for the simulation run.
        /// </summary>
        public bool? BoolValue { get; set; }

        /// <summary>
        /// Double Value (double as double?) that is fix for the simulation run.
        /// </summary>
        public double? DoubleValue { get; set; }

        /// <summary>
        /// End value for a range of double values.
        /// </summary>
        public double? DoubleEndValue { get; set; }

        /// <summary>
        /// Int Value (int as int?) that is fix for the simulation run.
        /// </summary>
        public int? IntValue { get; set; }

        /// <summary>
        /// End value for a range of int values.
        /// </summary>
        public int? IntEndValue { get; set; }

        /// <summary>
        /// String Value (string) that is fix for the simulation run.
        /// </summary>
        public string? StringValue { get; set; }

        /// <summary>
        /// DateTime value (DateTime?) that is fix for the simulation run.
        /// </summary>
        public DateTime? DateTimeValue { get; set; }

        /// <summary>
        /// Value indicating whether the fix value is a range of values.
        /// </summary>
        public bool? IsFixValueWithRange { get; set; }

        /// <summary>
        /// For a range of values, the step between two values.
        /// </summary>
        public double? StepValue { get; set; }

        /// <summary>
        /// The owning config is optional because ModelConfigID is nullable, so this navigation can
        /// be null despite its type.
        /// </summary>
        public ModelConfig ModelConfig { get; set; } = null!;
        public Guid? ModelConfigID { get; set; }

        /// <summary>
        /// Gets or sets the data type of the fix value.
        /// </summary>
        /// <remarks>
        /// The data type is required.
        /// </remarks>
        public required DataType DataType { get; set; }

        /// <summary>
        /// Name of the Datatype as used in the code of the simulation.
        /// </summary>
        public required string DataTypeName { get; set; }
    }
}
