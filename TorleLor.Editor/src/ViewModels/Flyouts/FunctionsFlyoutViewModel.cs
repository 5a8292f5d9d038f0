/*
 * Abstract base for flyout view models that list editor functions, filter them and let the user
 * pick a macro template to preview. Changing the text filter or the hidden-functions toggle calls
 * UpdateCollection. An AvailableEditorFunctionsUpdatedMessage does the same, calling
 * InitialiseCollection first when the message reports that the collection changed. The AddPreview
 * action resolves a template, possibly through variant-selection dialogs. It then stores the
 * template in SelectedMacroTemplate, which refreshes the shown name and description, and sends a
 * preview message. Derived classes build the collection and decide which function types belong in
 * it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using System.Diagnostics;

namespace TorleLor.Editor.ViewModels.Flyouts
{
    public abstract partial class FunctionsFlyoutViewModel : ItemMenuFlyoutViewModel,
        IRecipient<AvailableEditorFunctionsUpdatedMessage>
    {
        protected readonly ICacheService _CacheService;
        protected readonly IBasicDialogService _DialogService;

        /// <summary>
        /// Function the template actions apply to; while it is null, ExecuteTemplateAction does
        /// nothing.
        /// </summary>
        [ObservableProperty] private EditorFunction? _SelectedEditorFunction;
        [ObservableProperty] private clsMacroVorlage? _SelectedMacroTemplate;
        /// <summary>
        /// Set by UpdateMacroTemplateDescription to the metadata header when present, otherwise to
        /// the template's sName.
        /// </summary>
        [ObservableProperty] private string _SelectedMacroTemplateSName = "";
        [ObservableProperty] private string _SelectedMacroTemplateDescription = "";
        /// <summary>
        /// Free-text filter matched case-insensitively against headers and descriptions in
        /// EditorFunctionFilter.
        /// </summary>
        [ObservableProperty] private string _MacroTemplateFilterString = "";
        [ObservableProperty] private bool _IsMacroTemplateStringFilterActive = false;
        [ObservableProperty] private bool _ShowMacroDescription = false;
        /// <summary>
        /// When false, functions flagged IsHiddenFromEditor are rejected by the filter.
        /// </summary>
        [ObservableProperty] private bool _ShowHiddenFunctions = false;
        [ObservableProperty] private EditorItemPreviewManager _EditorItemPreviewManager;

        #region Constructors and Loaders

        protected FunctionsFlyoutViewModel(
            ICacheService cacheService,
            IBasicDialogService dialogService,
            IMessenger messenger,
            IEditorItemServiceManager editorItemServiceManager,
            IEditorMacroSNameGenerator editorMacroSNameGenerator,
            IEditorItemPropertiesService editorItemPropertiesService) : base(messenger)
        {
            _CacheService = cacheService;
            _DialogService = dialogService;
            // The preview manager is created once here and shares the services passed to this
            // constructor.
            EditorItemPreviewManager = new EditorItemPreviewManager(editorItemServiceManager,
                                                                  editorMacroSNameGenerator,
                                                                  editorItemPropertiesService);
        }

        protected abstract void InitialiseCollection();

        #endregion Constructors and Loaders

        #region Commands and relative helpers

        [RelayCommand]
        private async Task ExecuteTemplateAction(EditorFunctionAction action)
        {
            // Read once into a local so the rest of the method keeps working on the same function
            // across the await.
            var selectedFunction = SelectedEditorFunction;
            if (selectedFunction == null) { return; }
            Trace.TraceInformation($"Executing action {action} for template {selectedFunction.Header}");

            switch (action)
            {
                case EditorFunctionAction.AddPreview:
                    // Returns null when the user cancels or leaves the variant dialog blank; in
                    // that case nothing is selected or sent.
                    var selectedTemplate = await GetMacroTemplate(selectedFunction);
                    if (selectedTemplate == null) return;

                    SelectedMacroTemplate = selectedTemplate;
                    // Setting SelectedMacroTemplate first updates the displayed name and
                    // description before the preview message goes out.
                    Messenger.Send(new MacroTemplatePreviewItemSelectedMessage(selectedTemplate));
                    break;

                default:
                    break;
            }
        }

        private async Task<clsMacroVorlage?> GetMacroTemplate(EditorFunction editorFunction)
        {
            // A function without variants resolves straight to its own template, with no dialog.
            if (!editorFunction.HasVariants) return editorFunction.FunctionTemplate;

            // Dialog labels map back to variants, so labels must be distinct: two variants both
            // shown as "2 inputs" would make ToDictionary throw.
            var choiceHelper = editorFunction.Variants.ToDictionary(x => DialogDisplay(x), x => x);
            var choices = choiceHelper.Keys.ToList();

            var dialogResult = await _DialogService.SendSimpleSelectionRequest(choices, "Select variant", "Select");
            // Only the first OneOf case counts as a choice; the other case or a blank string is
            // treated as cancel.
            if (!dialogResult.TryPickT0(out var selectedChoice, out _)
                || string.IsNullOrWhiteSpace(selectedChoice)) return null;

            var variant = choiceHelper[selectedChoice];
            if (variant == null) { return null; }

            EditorFunction? nextFunctionToCheck = null;

            // Searches the cached functions for one whose template sName equals the chosen
            // variant's; if several match, the last one wins.
            foreach (var function in _CacheService.EditorFunctions)
            {
                if (function.FunctionTemplate.sName == variant.FunctionTemplate.sName)
                    nextFunctionToCheck = function;
            }
            // With no cached match, the variant's own template is the result; otherwise the
            // matched function is resolved again, which can open another dialog if it also has
            // variants.
            if (nextFunctionToCheck == null) return variant.FunctionTemplate;

            return await GetMacroTemplate(nextFunctionToCheck);
        }

        /// <summary>
        /// Label is the variant's identifier string when set; otherwise it falls back to the input
        /// count, e.g. 3 gives "3 inputs".
        /// </summary>
        private static string DialogDisplay(EditorFunctionVariant variant)
        {
            if (!string.IsNullOrEmpty(variant.VariantSettings.IdentifierString))
            {
                return variant.VariantSettings.IdentifierString ?? "";
            }
            else return $"{variant.VariantSettings.NumberOfInputs} inputs";
        }

        [RelayCommand]
        private void EnableMacroDescription()
        {
            ShowMacroDescription = true;
        }

        [RelayCommand]
        private void DisableMacroDescription()
        {
            ShowMacroDescription = false;
        }

        [RelayCommand]
        private void ToggleHiddenFunctions()
        {
            ShowHiddenFunctions = !ShowHiddenFunctions;
        }
        #endregion Commands and relative helpers

        #region Macro Template Filter Methods

        /// <summary>
        /// Predicate for the function collection: the type check runs first, then the hidden flag,
        /// and the text filter last.
        /// </summary>
        protected bool EditorFunctionFilter(object item)
        {
            // Get template from item
            if (item is not EditorFunction template) return false;

            // First check if the function should be shown to the user
            if (!IsCorrectTemplateType(template)) return false;
            if (!ShowHiddenFunctions && template.IsHiddenFromEditor) return false;

            // Get and check filter
            var filter = MacroTemplateFilterString;
            // An empty or whitespace filter keeps every function that passed the type and hidden
            // checks.
            if (string.IsNullOrWhiteSpace(filter)) return true;

            // Then check if the template itself should be kept based on the filter.
            if (template.Header.Contains(filter, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            // If not, check the metadata if it exists
            if (template.FunctionTemplate?.MetaData is { } metadata)
            {
                // Metadata text is also searched, so filter "sum" keeps a function whose metadata
                // description mentions "Sum" even if its header does not.
                var header = metadata.Header;
                var description = metadata.Description;
                if (!string.IsNullOrWhiteSpace(header) && header.Contains(filter, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }

                if (!string.IsNullOrWhiteSpace(description) && description.Contains(filter, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Implements EditorFunction filter - must be overridden in child ViewModels
        /// </summary>
        protected virtual bool IsCorrectTemplateType(EditorFunction function) { return default; }

        protected abstract void UpdateCollection();

        #endregion Macro Template Filter Methods

        #region Message Receivers

        /// <summary>
        /// Rebuilds the collection only when the message reports a change, but always reapplies
        /// filtering afterwards.
        /// </summary>
        public void Receive(AvailableEditorFunctionsUpdatedMessage message)
        {
            if (message.CollectionWasUpdated)
            {
                InitialiseCollection();
            }

            UpdateCollection();
        }

        #endregion Message Receivers

        #region Object Description Methods

        /// <summary>
        /// A null template leaves the previously shown name and description unchanged.
        /// </summary>
        private void UpdateMacroTemplateDescription(clsMacroVorlage? template)
        {
            if (template == null) return;

            SelectedMacroTemplateSName = template.sName;

            var metadata = template.MetaData;
            var header = metadata?.Header;
            var description = metadata?.Description;

            if (!string.IsNullOrWhiteSpace(header))
            {
                SelectedMacroTemplateSName = header;
            }

            // A missing or blank description shows the fixed text "No description".
            if (string.IsNullOrWhiteSpace(description))
            {
                SelectedMacroTemplateDescription = "No description";
                return;
            }

            SelectedMacroTemplateDescription = description;
        }

        #endregion Object Description Methods

        #region Template Selection Methods

        /// <summary>
        /// Generated change hook from ObservableProperty; keeps the description panel in step with
        /// the selected template.
        /// </summary>
        partial void OnSelectedMacroTemplateChanged(clsMacroVorlage? value)
        {
            UpdateMacroTemplateDescription(value);
        }

        #endregion Template Selection Methods
        /// <summary>
        /// Both filter inputs reapply the filter through UpdateCollection as soon as they change.
        /// </summary>
        partial void OnMacroTemplateFilterStringChanged(string value) => UpdateCollection();
        partial void OnShowHiddenFunctionsChanged(bool value) => UpdateCollection();
    }
}
