using TorleLor.Shared.Constants;
using System.ComponentModel.DataAnnotations;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a DataKonfig item in the simulation data model, used for serialization and persistence.
    /// </summary>
    public class DataKonfigItemDataModel
    {
        /// <summary>
        /// Gets or sets the unique identifier for the DataKonfig item.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the foreign key to the editor item cache entity in the database.
        /// </summary>
        public Guid EditorItemCacheID { get; set; }

        /// <summary>
        /// Reference to the editorItemCache that is the owner of this collection.
        /// </summary>
        public SimulationEditorItemCache EditorItemCache { get; set; } = null!;


        /// <summary>
        /// Model reference kept as a bare Guid with no navigation property in this class.
        /// </summary>
        public Guid ModelID { get; set; }

        /// <summary>
        /// Description of the item
        /// </summary>
        [MaxLength(CharLengths.ItemDescriptionMaxLength)]
        public string? ItemDescription { get; set; }

        /// <summary>
        /// Internal DK-Name of the macro (for lookup via DK-Classes / DataKonfig)
        /// </summary>
        [MaxLength(255)]
        public string? DataKonfigSName { get; set; }

        /// <summary>
        /// Name of the macro, as displayed in the user interface
        /// </summary>
        [MaxLength(CharLengths.MacroNameMaxLength)]
        public string? DisplayName { get; set; }

        /// <summary>
        /// Defaults to editable; only an explicit true marks the item read-only.
        /// </summary>
        public bool IsReadOnly { get; set; } = false;

        /// <summary>
        /// Nullable one-to-one position; null when no coordinate is stored or loaded.
        /// </summary>
        public CoordinateModel? Coordinates { get; set; }

        /// <summary>
        /// A DataKonfig item holds at most one input and one output, whereas a macro holds
        /// collections of them.
        /// </summary>
        public InputIOItemDataModel? Input { get; set; }
        public OutputIOItemDataModel? Output { get; set; }
    }
}
