using TorleLor.Shared.Enums;
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.Entities
{
    /// <summary>
    /// Represents a layer item in the simulation workspace, used for serialization and persistence.
    /// </summary>
    public class LayerItemDataModel
    {
        /// <summary>
        /// Gets or sets the ID for the layer item.
        /// </summary>
        public required Guid ID { get; set; }

        /// <summary>
        /// Gets or sets the ID of the sim editor cache that conains all user configuration.
        /// </summary>
        public Guid EditorItemCacheID { get; set; }

        /// <summary>
        /// reference to the editorItemCache that is the owner of this collection
        /// </summary>
        public SimulationEditorItemCache EditorItemCache { get; set; } = null!;

        /// <summary>
        /// Gets or sets the list of IDs of the elements that belong to this class
        /// </summary>
        public IEnumerable<Guid> Elements { get; set; } = [];

        /// <summary>
        /// Gets or sets the name of the layer.
        /// </summary>
        public string? LayerName { get; set; }

        /// <summary>
        /// Gets or sets the opacity of the layer.
        /// </summary>
        public double Opacity { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the layer is visible.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// Gets or sets the index of the layer.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the type of layer.
        /// </summary>
        public WorkspaceLayerType LayerType { get; set; }

    }
}
