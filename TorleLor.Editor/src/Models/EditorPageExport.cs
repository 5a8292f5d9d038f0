/*
 * Defines the data shapes used when a page is exported or imported and when it is shown in the
 * workspace. EditorPageExport bundles the page information, its item cache and lists of variable
 * and function model data. EditorPageInformation lists the models the page depends on as
 * RequiredModel entries made of an id and a type name. The package and template classes and
 * EditorPageLayer are observable, so bindings update when their properties are reassigned.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TorleLor.Editor.Models
{
    public class EditorPageExport
    {
        /// <summary>
        /// Both members are required, so an export can only be created with an object initializer
        /// that sets the page information and the cache.
        /// </summary>
        public required EditorPageInformation PageInformation { get; set; }
        public required EditorItemCache ItemCache { get; set; }
        public List<ExportVariableData> VariableData { get; set; } = new();
        public List<ExportFunctionModelData> FunctionModels { get; set; } = new();
    }

    public partial class EditorPageExportPackageData : ObservableObject
    {
        [ObservableProperty]
        public partial string Name { get; set; } = "";
        [ObservableProperty]
        public partial string Version { get; set; } = "";
    }

    /// <summary>
    /// Template data used for saving and exporting templates.
    /// </summary>
    public partial class EditorPageExportTemplateData : ObservableObject
    {
        [ObservableProperty]
        public partial string TemplateName { get; set; } = "";
        [ObservableProperty]
        public partial List<EditorPageExportPackageData> Packages { get; set; } = new();
    }

    /// <summary>
    /// Contains information about the page used for exporting and importing page data.
    /// </summary>
    public class EditorPageInformation
    {
        /// <summary>
        /// Computed from Description and kept out of the JSON, so it is never written or read.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool HasDescription => !string.IsNullOrWhiteSpace(Description);

        #region Serialized Properties

        [Newtonsoft.Json.JsonProperty]
        public string Name { get; set; } = "";
        [Newtonsoft.Json.JsonProperty]
        public string Description { get; set; } = "";
        /// <summary>
        /// Stays at DateTime's default value unless the exporting code sets it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty]
        public DateTime ExportCreationDate { get; set; }

        [Newtonsoft.Json.JsonProperty]
        public List<RequiredModel> RequiredFunctionModels { get; set; } = new();
        [Newtonsoft.Json.JsonProperty]
        public List<RequiredModel> RequiredVariableModels { get; set; } = new();

        #endregion
    }

    public class RequiredModel
    {
        public Guid ModelId { get; set; }

        public string ModelTypeName { get; set; } = "";
    }

    /// <summary>
    /// Represents a layer of items to be displayed by the workspace.
    /// </summary>
    public sealed partial class EditorPageLayer : ObservableObject
    {
        [ObservableProperty]
        public partial string LayerName { get; set; }

        [ObservableProperty]
        public partial Guid ID { get; set; }

        /// <summary>
        /// A plain list raises no notification when items are added or removed; only assigning a
        /// new list notifies. The same holds for the template's Packages list.
        /// </summary>
        [ObservableProperty]
        public partial List<Guid> Elements { get; set; } = new List<Guid>();

        [ObservableProperty]
        public partial bool IsVisible { get; set; }
        [ObservableProperty]
        public partial double Opacity { get; set; }
        [ObservableProperty]
        public partial int Index { get; set; }
        [ObservableProperty]
        public partial TorleLor.Shared.Enums.WorkspaceLayerType LayerType { get; set; }
        [ObservableProperty]
        public partial bool IsUserCreatedLayer { get; set; }
        [ObservableProperty]
        public partial bool IsActiveLayer { get; set; }

        [ObservableProperty]
        public partial ObservableCollection<WorkspaceItemInfo> ElementInfos { get; set; } = new ObservableCollection<WorkspaceItemInfo>();

        public EditorPageLayer(Guid id, string layerName, TorleLor.Shared.Enums.WorkspaceLayerType layerType)
        {
            ID = id;
            LayerName = layerName;
            LayerType = layerType;
            // Derived once from the constructor argument: only CustomVariedLayer gives true, and a
            // later change of LayerType does not update it. Visibility, opacity and index start at
            // false and zero.
            IsUserCreatedLayer = LayerType == TorleLor.Shared.Enums.WorkspaceLayerType.CustomVariedLayer;
        }
    }
}
