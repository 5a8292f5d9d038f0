/*
 * Wraps a simulation model as an editor entry whose properties raise change notifications through
 * CommunityToolkit.Mvvm's ObservableProperty, copying the model's description, variant flag, tags
 * and hidden flag when constructed. An EditorFunction either builds its function template from the
 * model or takes one already made. It may also own a list of EditorFunctionVariant objects, each
 * pairing a template with its VariantSettings and the model for that variant.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Classes;
using TorleLor.Client.Library.Models;

namespace TorleLor.Editor.Models
{
    public partial class EditorFunction : ObservableObject
    {
        [ObservableProperty]
        public partial clsMacroVorlage FunctionTemplate { get; set; }

        public SimulationModelInfo SimulationModel { get; }

        [ObservableProperty]
        public partial string Header { get; set; } = string.Empty;

        [ObservableProperty]
        public partial string Description { get; set; } = string.Empty;

        [ObservableProperty]
        public partial bool IsHiddenFromEditor { get; set; } = false;

        [ObservableProperty]
        public partial List<string> ModelTags { get; set; } = [];

        [ObservableProperty]
        public partial bool IsVariant { get; set; }

        [ObservableProperty]
        public partial bool HasVariants { get; set; }

        public List<EditorFunctionVariant> Variants { get; } = [];

        /// <summary>
        /// Builds the template from the model with SimulationModelInfo.BuildTemplate; use the other
        /// constructor when a template already exists.
        /// </summary>
        public EditorFunction(string header, SimulationModelInfo simulationModel, List<EditorFunctionVariant>? variants = null)
        {
            SimulationModel = simulationModel;
            FunctionTemplate = SimulationModelInfo.BuildTemplate(simulationModel);
            Header = header;

            Description = simulationModel.Description;
            IsVariant = simulationModel.IsVariant;

            // HasVariants stays false for both a null list and an empty one; the given items are
            // copied into Variants, so later additions to the caller's list do not appear here.
            if (variants != null)
            {
                Variants.AddRange(variants);
                HasVariants = variants.Count > 0;
            }

            // Tags are copied once at construction, so later edits to simulationModel.ModelTags do
            // not reach this list.
            ModelTags.AddRange(simulationModel.ModelTags);
            IsHiddenFromEditor = simulationModel.IsHiddenFromEditor;
        }

        public EditorFunction(string header, clsMacroVorlage functionTemplate, SimulationModelInfo simulationModel, List<EditorFunctionVariant>? variants = null)
        {
            Header = header;
            FunctionTemplate = functionTemplate;
            SimulationModel = simulationModel;
            Description = simulationModel.Description;
            IsVariant = simulationModel.IsVariant;

            if (variants != null)
            {
                Variants.AddRange(variants);
                HasVariants = variants.Count > 0;
            }

            ModelTags.AddRange(simulationModel.ModelTags);
            IsHiddenFromEditor = simulationModel.IsHiddenFromEditor;
        }
    }

    public partial class EditorFunctionVariant : ObservableObject
    {
        [ObservableProperty]
        public partial clsMacroVorlage FunctionTemplate { get; set; }

        [ObservableProperty]
        public partial VariantSettings VariantSettings { get; set; }

        [ObservableProperty]
        public partial SimulationModelInfo VariantModel { get; set; }

        public EditorFunctionVariant(clsMacroVorlage functionTemplate, VariantSettings variantSettings, SimulationModelInfo variantModel)
        {
            FunctionTemplate = functionTemplate;
            VariantSettings = variantSettings;
            VariantModel = variantModel;
        }
    }
}
