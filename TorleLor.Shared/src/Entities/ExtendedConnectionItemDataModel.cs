using TorleLor.Shared.Constants;
using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Adds a description to an existing connection item, which is referenced by ConnectionItemID.
    /// </summary>
    public class ExtendedConnectionItemDataModel
    {
        /// <summary>
        /// Gets or sets the unique identifier for the extended connection item.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier for the connection item.
        /// </summary>
        public Guid ConnectionItemID { get; set; }

        /// <summary>
        /// Description of the item
        /// </summary>
        public string? ItemDescription { get; set; }

        /// <summary>
        /// Navigation for ConnectionItemID; null until loaded despite the non-nullable type.
        /// </summary>
        public ConnectionItemDataModel ConnectionItemData { get; set; } = null!;

    }
}
