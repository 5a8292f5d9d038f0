using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a data reader entry containing data points.
    /// </summary>
    public class DataReaderEntry
    {
        /// <summary>
        /// Required, so every entry must be created with an ID.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the name that is displayed in the ui.
        /// </summary>
        public string? DisplayName { get; set; } = null!;

        /// <summary>
        /// Declared nullable yet initialised with null!, so a new entry starts with null here and
        /// callers must check.
        /// </summary>
        public string? Identifier { get; set; } = null!;
        /// <summary>
        /// Start date of the time range of the data.
        /// </summary>
        public DateTime FromDate { get; set; }

        /// <summary>
        /// End date of the time range of the data.
        /// </summary>
        public DateTime ToDate { get; set; }

        /// <summary>
        /// Stored separately from DataItems, so it is only right when kept in step with the
        /// collection or when the items are not loaded.
        /// </summary>
        public int DataItemCount { get; set; }

        /// <summary>
        /// Gets or sets the collection of data points.
        /// </summary>
        public ICollection<DataItem> DataItems { get; set; } = null!;
    }
}
