using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a data item with a timestamp and value.
    /// </summary>
    public class DataItem
    {
        /// <summary>
        /// Gets or sets the unique identifier of the data reader entry.
        /// </summary>
        public Guid DataReaderEntryID { get; set; }

        /// <summary>
        /// Gets or sets the timestamp of the data item.
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// Gets or sets the value associated with the timestamp.
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Gets or sets the data reader entry associated with this data item.
        /// </summary>
        /// <remarks>
        /// This is a navigation property that represents the relationship between a data item and its associated data reader entry.
        /// </remarks>
        public DataReaderEntry DataReaderEntry { get; set; } = null!;
    }
}
