using TorleLor.Shared.Constants;
using SiMon_Classes;
using System.ComponentModel.DataAnnotations;

namespace TorleLor.Shared.Entities
{

    /// <summary>
    /// Represents an input/output (IO) item in the simulation data model, used for serialization and persistence.
    /// </summary>
    public class OutputIOItemDataModel
    {

        /// <summary>
        /// Gets or sets the unique identifier for the IO item.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the unique identifier of the parent macro or DataKonfig item.
        /// </summary>
        public required Guid ParentID { get; set; }

        /// <summary>
        /// An output belongs to either a macro or a DataKonfig item, so both links are nullable,
        /// while ParentID is always set.
        /// </summary>
        public MacroItemDataModel? MacroItem { get; set; }
        public Guid? MacroItemID { get; set; }

        public DataKonfigItemDataModel? DataKonfigItem { get; set; }
        public Guid? DataKonfigItemID { get; set; }

        /// <summary>
        /// Description of parent
        /// </summary>
        public string? ParentDescription { get; set; }

        /// <summary>
        /// Ganzheitlicher Name in DK-Simulation
        /// </summary>
        [MaxLength(CharLengths.MacroIONameMaxLength)]
        public string? IOName { get; set; }

        /// <summary>
        /// Display-Name in der GUI.
        /// </summary>
        ///<example>Display-Name in der GUI.</example>
        [MaxLength(CharLengths.MacroIOHeaderMaxLength)]
        public string? Header { get; set; }

        [MaxLength(CharLengths.MacroIOFixValueMaxLength)]
        public string? FixValue { get; set; }

        public bool IsRequired { get; set; }

        public bool IsPlaceholder { get; set; }

        public bool IsHidden { get; set; } = false;

        public int Position { get; set; }

        /// <summary>
        /// An output can feed many connections, so this is a collection despite the singular name.
        /// </summary>
        public ICollection<ConnectionItemDataModel>? ConnectionItem { get; set; }

        /// <summary>
        /// Foreign key to the owning editor item cache, matching EditorItemCache.ID.
        /// </summary>
        public Guid EditorItemCacheID { get; set; }

        /// <summary>
        /// reference to the editorItemCache that is the owner of this collection
        /// </summary>
        public SimulationEditorItemCache EditorItemCache { get; set; } = null!;


        /// <summary>
        /// Types that come from SiMon_Classes and from the shared enums together classify the IO
        /// item.
        /// </summary>
        public clsDataKonfig.DataKonfigTyp IODKType { get; set; }
        public IOElementType IOElementType { get; set; }

        public MetaValueInputType MetaValueInputType { get; set; }
    }
}
