using System;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a page in the simulation editor.
    /// This class encapsulates information about a specific page of the editor.
    /// </summary>
    public class SimulationEditorPage
    {
        /// <summary>
        /// Gets or sets the unique identifier for the editor page.
        /// </summary>
        public Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the header of the editor page.
        /// </summary>
        public string? Header { get; set; }

        /// <summary>
        /// Gets or sets the description of the editor page.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// Gets or sets the foreign key to the simulation definition entry entity in the database.
        /// </summary>
        public Guid? SimulationDefinitionEntryID { get; set; }

        /// <summary>
        /// Gets or sets the editor item cache associated with the editor page.
        /// </summary>
        public SimulationEditorItemCache EditorItemCache { get; set; } = null!;

        /// <summary>
        /// Gets or sets the simulation definition associated with the editor page.
        /// </summary>
        public SimulationDefinitionEntry SimulationDefinitionEntry { get; set; } = null!;
    }
}
