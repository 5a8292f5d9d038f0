/*
 * Observable client-side model of a simulation model, with generated change-notifying properties
 * for identity, variant links, metadata, display image and configuration state. Properties marked
 * JsonIgnore hold linked or derived objects (base model, template, variants, configurations) and
 * are left out of JSON serialization. Changing MetaData rebuilds MetaTemplate through
 * BuildTemplate, which copies name, type name and metadata text and stamps the model id through
 * SimulationModelDataService. UpdateSettings is a separate options object for notification
 * behaviour.
 */
#nullable disable
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Client.Library.Utility;
using TorleLor.Shared.DTO;
using System.Collections.ObjectModel;
using System.Text.Json.Serialization;

namespace TorleLor.Client.Library.Models
{
    public partial class SimulationModelInfo : ObservableObject
    {
        /// <summary>
        /// Each ObservableProperty field makes the toolkit generate a public property, such as
        /// SimulationModelId, that raises change notifications.
        /// </summary>
        [ObservableProperty]
        private Guid _SimulationModelId;

        [ObservableProperty]
        private string[] _AdditionalIdentifier = [];

        [ObservableProperty]
        private string _Name = string.Empty;

        [ObservableProperty]
        private string _TypeName = string.Empty;

        [ObservableProperty]
        private string _Description = string.Empty;

        [ObservableProperty]
        private bool _IsDynamic;

        [ObservableProperty]
        private bool _IsHiddenFromEditor;

        [ObservableProperty]
        private List<string> _ModelTags = [];

        [ObservableProperty]
        private bool _IsVariant;

        [ObservableProperty]
        private Guid _VariantBaseModelId = Guid.Empty;

        /// <summary>
        /// The property target puts JsonIgnore on the generated property. VariantBaseModelId is
        /// serialized, but this object reference is not.
        /// </summary>
        [property: JsonIgnore]
        [ObservableProperty]
        private SimulationModelInfo _VariantBaseModel = null;

        [ObservableProperty]
        private int _VariantInputNumber;

        [ObservableProperty]
        private string _VariantIdentifier = string.Empty;

        [ObservableProperty]
        private bool _HasVariants = false;

        [ObservableProperty]
        private string _MetaData = string.Empty;

        /// <summary>
        /// This starts as an empty template and is replaced only when MetaData changes. Assigning
        /// the same MetaData value, or changing only Name or TypeName, leaves it stale.
        /// </summary>
        [property: JsonIgnore]
        [ObservableProperty]
        private clsMacroVorlage _MetaTemplate = new();

        [property: JsonIgnore]
        [ObservableProperty]
        private ObservableCollection<SimulationModelInfo> _Variants = [];


        [ObservableProperty]
        private bool _HasDisplayImage = false;

        [ObservableProperty]
        private string _ImagePath = null;


        [ObservableProperty]
        private bool _CanHaveConfigurations = true;
        
        [property: JsonIgnore]
        [ObservableProperty]
        private ModelConfigurationDto _Configuration = null;

        [property: JsonIgnore]
        [ObservableProperty]
        private ObservableCollection<ModelConfigurationDto> _StoredConfigurations = [];

        /// <summary>
        /// Reads the model's current Name, TypeName, MetaData and id, so the template reflects
        /// their values at the moment of the call.
        /// </summary>
        public static clsMacroVorlage BuildTemplate(SimulationModelInfo model)
        {
            clsMacroVorlage Template = new()
            {
                DisplayName = model.Name,
                sName = model.TypeName,
                MacroText = model.MetaData
            };
            SimulationModelDataService.SetModelId(Template, model.SimulationModelId);
            return Template;
        }

        /// <summary>
        /// Case-insensitive substring match, first on Name and then on TypeName. For example,
        /// "pump" matches the name "Water Pump". An empty filter matches every model, and a null
        /// filter throws.
        /// </summary>
        public bool MatchesFilter(string filterString)
        {
            if(Name.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)) return true;
            else if(TypeName.Contains(filterString, StringComparison.InvariantCultureIgnoreCase)) return true;
            else return false;
        }

        /// <summary>
        /// The toolkit calls this after MetaData has changed to a different value. It rebuilds the
        /// template from the model's current state.
        /// </summary>
        partial void OnMetaDataChanged(string value)
        {
            MetaTemplate = BuildTemplate(this);
        }
    }

    public class UpdateSettings
    {
        /// <summary>
        /// Builds a new instance on each access, with values equal to the property initializers.
        /// </summary>
        public static UpdateSettings Default
        {
            get
            {
                return new UpdateSettings()
                {
                    ShowNotification = true,
                    ShowNotificationForNoContent = false,
                    ShowNotificationForError = true
                };
            }
        }

        /// <summary>
        /// Defines whether the user should be notified
        /// </summary>
        public bool ShowNotification { get; init; } = true;

        /// <summary>
        /// Defines whether the user should be notified for no content
        /// </summary>
        public bool ShowNotificationForNoContent { get; init; } = false;

        /// <summary>
        /// Defines whether the user should be notified for an error
        /// </summary>
        public bool ShowNotificationForError { get; init; } = true;
    }
}
