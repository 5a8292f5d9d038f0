using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Cache entity for the simulation data.
    /// This class is used to store and manage the data related to the simulation editor.
    /// </summary>
    public class SimulationEditorItemCache
    {
        /// <summary>
        /// The cache is one-to-one with its page; SimulationEditorPageID links back to it.
        /// </summary>
        public required Guid ID { get; set; }
        public Guid SimulationEditorPageID { get; set; }

        /// <summary>
        /// Gets or sets the list of macro items.
        /// </summary>
        public ICollection<MacroItemDataModel>? MacroData { get; set; }

        /// <summary>
        /// Gets or sets the list of data config items.
        /// </summary>
        public ICollection<DataKonfigItemDataModel>? DataKonfigData { get; set; }

        /// <summary>
        /// Gets or sets the list of input IO items.
        /// </summary>
        public ICollection<InputIOItemDataModel>? InputIOData { get; set; }

        /// <summary>
        /// Gets or sets the list of output IO items.
        /// </summary>
        public ICollection<OutputIOItemDataModel>? OutputIOData { get; set; }

        /// <summary>
        /// Gets or sets the list of connection items.
        /// </summary>
        public ICollection<ConnectionItemDataModel>? ConnectionData { get; set; }

        /// <summary>
        /// Gets or sets the list of annotation items.
        /// </summary>
        public ICollection<AnnotationItemDataModel>? AnnotationData { get; set; }

        /// <summary>
        /// Gets or sets the list of layer items.
        /// </summary>
        public ICollection<LayerItemDataModel>? Layers { get; set; }

        /// <summary>
        /// Navigation for SimulationEditorPageID; null until loaded despite its type.
        /// </summary>
        public SimulationEditorPage SimulationEditorPage { get; set; } = null!;
    }
}
