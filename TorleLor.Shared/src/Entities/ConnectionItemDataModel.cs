using TorleLor.Shared.Enums;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a connection item in the simulation data model, used for serialization and persistence.
    /// </summary>
    public class ConnectionItemDataModel
    {
        /// <summary>
        /// Gets or sets the unique identifier for the connection item.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the input IO item.
        /// </summary>
        public required Guid InputID { get; set; }

        /// <summary>
        /// Navigation for InputID; initialised with null! so it reads as non-null, but it stays
        /// null until the related input is loaded or assigned.
        /// </summary>
        public InputIOItemDataModel InputIOItem { get; set; } = null!;

        /// <summary>
        /// Gets or sets the ID of the output IO item.
        /// </summary>
        public required Guid OutputID { get; set; }

        /// <summary>
        /// Navigation for OutputID; like InputIOItem it is null until loaded, despite the
        /// non-nullable type.
        /// </summary>
        public OutputIOItemDataModel OutputIOItem { get; set; } = null!;

        /// <summary>
        /// Foreign key to the owning editor item cache; it must match EditorItemCache.ID when both
        /// are set.
        /// </summary>
        public Guid EditorItemCacheID { get; set; }

        /// <summary>
        /// reference to the editorItemCache that is the owner of this collection
        /// </summary>
        public SimulationEditorItemCache EditorItemCache { get; set; } = null!;

        /// <summary>
        /// Gets or sets the collection of coordinate models representing the points of the connection.
        /// </summary>
        public ICollection<CoordinateModel>? Points { get; set; }
        
        /// <summary>
        /// Stored per connection, so each connection keeps its own line style alongside its own
        /// Points.
        /// </summary>
        public bool UsesSmartLines { get; set; }
    }
}
