/*
 * Code-behind for the settings panel of one placed macro, acting as its own bindable view model.
 * The constructor copies the item's name, priority, issues and model id into observable
 * properties, then works out the macro type, which later selects the tooltip source and the
 * service manager. It then loads the model's config parameters into a sorted view, overlays values
 * from the currently selected user configuration and lists the stored templates. Edits to the
 * name, the priority or any parameter mark the panel unsaved. The save button pushes the name and
 * priority through the cache manager, writes the parameters into user configuration storage and
 * sends SaveCurrentConfigurationMessage. CleanUp detaches every event handler the panel added.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Shared.Constants;
using TorleLor.Shared.DTO;


namespace TorleLor.Editor.Controls.Information
{
    /// <summary>
    ///     Interaktionslogik für MacroItemSettings.xaml
    /// </summary>
    public partial class MacroItemSettings : EditorItemSettingsBase
    {
        /// <summary>
        /// Backing list for the ConfigurationProperties view, filled only by
        /// BuildConfigurationPropertyCollection; each entry keeps Parameter_PropertyChanged
        /// attached until CleanUp removes it.
        /// </summary>
        private readonly List<ConfigurationParameter> _ConfigurationParameters = [];
        /// <summary>
        /// Kept separately from _Item so CleanUp can still unsubscribe ItemData_PropertyChanged
        /// after it has set _Item to null.
        /// </summary>
        private readonly MacroItemData _ItemData;
        private readonly EditorItemCacheManagerWpf _ItemCacheManager;
        [ObservableProperty] private bool _HasToolTip;
        [ObservableProperty] private object? _MacroToolTip;
        [ObservableProperty] private bool _HasIssues;
        [ObservableProperty] private string _IssueText = "";
        [ObservableProperty] private bool _HasStorableConfigurations;
        [ObservableProperty] private bool _HasConfigurations;
        [ObservableProperty] private ObservableCollection<ModelConfiguration> _AvailableConfigurations = [];
        [ObservableProperty] private ModelConfiguration? _SelectedConfiguration;
        [ObservableProperty] private ICollectionView _ConfigurationProperties;
        [ObservableProperty] private string _MacroTemplateSName = "";
        [ObservableProperty] private string _MacroSName = "";
        [ObservableProperty] private Guid _ModelId;
        [ObservableProperty] private bool _IsActive;
        [ObservableProperty] private bool _CanToggleActive;
        [ObservableProperty] private string _DisplayName = "";
        [ObservableProperty] private int _ExecutionPriority = DefaultConstants.Simulation.ExecutionPriority;

        public MacroItemSettings(EditorItemCacheManagerWpf itemCacheManager, IMessenger controlMessenger,
            IMacroEditorItem item)
        {
            InitializeComponent();
            // If the item is not an EditorItemBase, _Item is null, MacroItem and ImageMacroItem
            // both return null, and the save button does nothing.
            _Item = item as EditorItemBase;
            _ItemCacheManager = itemCacheManager;
            var itemData = item.Data ?? throw new ArgumentException($"Data of item {item} was null");
            _ItemData = itemData;
            MacroEditorItem = item;
            // Must run before SetToolTip and SetConfigurationProperties, because both of them
            // switch on MacroType.
            SetMacroType(item);
            SetToolTip();
            MacroTemplateSName = item.UsedMacroTemplate.sName;

            // Writing the backing fields through SetProperty raises change notifications without
            // going through the generated setters, so the OnDisplayNameChanged and
            // OnExecutionPriorityChanged hooks do not fire and loading the panel does not mark it
            // unsaved.
            SetProperty(ref _MacroSName, itemData.MacroSName, nameof(MacroSName));
            SetProperty(ref _DisplayName, item.DisplayName, nameof(DisplayName));
            SetProperty(ref _HasIssues, item.HasIssues, nameof(HasIssues));
            SetProperty(ref _IssueText, item.IssueText, nameof(IssueText));
            SetProperty(ref _ExecutionPriority, itemData.ExecutionPriority, nameof(ExecutionPriority));
            SetProperty(ref _ModelId, itemData.ModelID, nameof(ModelId));

            // The view must exist before SetConfigurationProperties runs, because
            // BuildConfigurationPropertyCollection calls Refresh on it; rows are sorted by
            // parameter Name in ascending order.
            ConfigurationProperties = CollectionViewSource.GetDefaultView(_ConfigurationParameters);
            ConfigurationProperties.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            
            SetConfigurationProperties(item);
            // Keeps the priority and model id in sync with later changes to the item data; CleanUp
            // removes this subscription.
            itemData.PropertyChanged += ItemData_PropertyChanged;
        }

        private void ItemData_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is not MacroItemData itemData)
                return;

            // This goes through the generated setter, so an outside change to a different priority
            // value also runs OnExecutionPriorityChanged and marks the panel unsaved, replacing
            // any value the user had typed but not saved.
            ExecutionPriority = itemData.ExecutionPriority;
            ModelId = itemData.ModelID;
        }

        /// <summary>
        /// After construction, any real change to the name or priority is recorded by name in the
        /// unsaved set; SaveChanges_Button_Click checks that set to decide what to push.
        /// </summary>
        partial void OnDisplayNameChanged(string value) => SetUnsaved(nameof(DisplayName));

        partial void OnExecutionPriorityChanged(int value) => SetUnsaved(nameof(ExecutionPriority));

        /// <summary>
        /// Only MacroItem and ImageMacroItem get their own types; every other implementation maps
        /// to EditorComponent, and this switch never yields EditorFlipChip.
        /// </summary>
        private void SetMacroType(IMacroEditorItem item)
        {
            MacroType = item switch
            {
                MacroItem _ => EditorMacroItemType.Regular,
                ImageMacroItem _ => EditorMacroItemType.Image,
                _ => EditorMacroItemType.EditorComponent
            };
        }

        private void SetToolTip()
        {
            // Component macros always get no tooltip, so HasToolTip is false for them, and also
            // whenever the item's tooltip or description is null.
            var toolTip = MacroType switch
            {
                EditorMacroItemType.Regular => MacroItem?.MacroToolTip,
                EditorMacroItemType.Image => ImageMacroItem?.MacroDescription,
                EditorMacroItemType.EditorComponent => default,
                _ => default
            };

            MacroToolTip = toolTip;
            HasToolTip = toolTip != null;
        }

        public EditorMacroItemType MacroType { get; private set; }
        public IMacroEditorItem? MacroEditorItem { get; private set; }
        /// <summary>
        /// Both casts are evaluated on every access, so they return null once CleanUp has cleared
        /// _Item.
        /// </summary>
        public MacroItem? MacroItem => _Item as MacroItem;
        public ImageMacroItem? ImageMacroItem => _Item as ImageMacroItem;

        public override void CleanUp()
        {
            // Clearing _Item makes a later save click return at once.
            _Item = null;
            
            var parameters = _ConfigurationParameters;
            // Handlers are removed before the list is cleared; otherwise the parameter objects
            // would keep references back to this panel.
            RemovePropertyChangedHandler(parameters);
            _ConfigurationParameters.Clear();
            _ItemData.PropertyChanged -= ItemData_PropertyChanged;
        }

        private void SaveChanges_Button_Click(object sender, RoutedEventArgs e)
        {
            var item = _Item;
            if (item is null)
                return;

            if (!HasUnsavedChanges)
            {
                RaiseToastMessage("No changes to save");
                return;
            }

            // Only the name and priority are recorded in the unsaved set; parameter edits only
            // raise HasUnsavedChanges and are stored by SaveUpdatedConfigsInUserState.
            if (_UnsavedProperties.Contains(nameof(DisplayName)))
                _ItemCacheManager.UpdateDisplayName(item, DisplayName);

            if (_UnsavedProperties.Contains(nameof(ExecutionPriority)))
                _ItemCacheManager.UpdateExecutionPriority(MacroEditorItem!, ExecutionPriority);
            
            SaveUpdatedConfigsInUserState();
            // The flag is reset after the storage write, so any parameter change notification
            // raised during that write is cleared with it.
            HasUnsavedChanges = false;
            OnItemSaved(item);
            var message = new SaveCurrentConfigurationMessage();
            ControlMessenger.Send(message);
        }

        private void SaveUpdatedConfigsInUserState()
        {
            if (!TryGetServiceManager(out var serviceManager))
                return;

            var userState = serviceManager.UserStateService;
            if (userState.ConfigurationStorage is not { } configStorage)
                return;

            // Used only in the warning text; the lookup itself uses the MacroSName of the item's
            // data object.
            var modelName = MacroSName;
            if (!TryFindModelConfigurationInUserStorage(configStorage, out var definitionConfiguration))
            {
                Trace.TraceWarning("Did not find model with identifier " + modelName);
                return;
            }

            foreach (var parameter in _ConfigurationParameters)
            {
                // Parameters marked as input or output are never written to storage.
                if (parameter is { IsInput: true } or { IsOutput: true })
                    continue;

                var parameterName = parameter.Name;
                var definitionParameter =
                    definitionConfiguration.ConfigurationParameter.FirstOrDefault(x => x.Name == parameterName);

                if (definitionParameter is null)
                {
                    Trace.TraceWarning("Did not find parameter with name " + parameterName);
                    continue;
                }

                // The range state is copied only when the parameter is in ranged mode and both
                // sides are range parameters; in every other case the plain Apply copies the
                // value.
                if (parameter.UseRanged && 
                    definitionParameter is RangeConfigurationParameter definitionRange &&
                    parameter is RangeConfigurationParameter tempConfigurationRange)
                {
                    definitionRange.Apply(tempConfigurationRange);
                }
                else
                {
                    definitionParameter.Apply(parameter);
                }

                // Clears the parameter's own change marker once its value has been written to
                // storage.
                parameter.ValueHasChanged = false;
                Trace.TraceInformation("Applied changes to parameter " + parameterName);
            }
        }

        /// <summary>
        /// Matches the stored model first by InstanceId, then by DisplayName, both compared through
        /// EqualWithoutPrefix. Returns false for component and flip chip macros, because they have
        /// no data item here.
        /// </summary>
        private bool TryFindModelConfigurationInUserStorage(
            IDefinitionConfigurationManager storage,
            [NotNullWhen(true)] out ModelConfiguration? configuration)
        {
            configuration = null;
            if (!TryFindDataItemForMacroItem(out var dataItem))
                return false;

            var modelName = dataItem.MacroSName;
            configuration = storage.ModelConfigurations
                .FirstOrDefault(x => EqualWithoutPrefix(x.InstanceId, modelName));

            configuration ??= storage.ModelConfigurations
                .FirstOrDefault(x => EqualWithoutPrefix(x.DisplayName, modelName));

            return configuration is not null;
        }

        /// <summary>
        /// Strips a leading "model_" from each side and then compares without regard to case, so
        /// "model_Pump" and "pump" both become "pump" in effect and match. The prefix check itself
        /// is case-sensitive, so "Model_Pump" keeps its prefix.
        /// </summary>
        private static bool EqualWithoutPrefix(string modelName1, string modelName2)
        {
            const string prefix = "model_";
            if (modelName1.StartsWith(prefix))
                modelName1 = modelName1[prefix.Length..];

            if (modelName2.StartsWith(prefix))
                modelName2 = modelName2[prefix.Length..];

            return string.Equals(modelName1, modelName2, StringComparison.InvariantCultureIgnoreCase);
        }

        private bool TryFindDataItemForMacroItem([NotNullWhen(true)] out MacroItemData? data)
        {
            data = MacroType switch
            {
                EditorMacroItemType.Regular => MacroItem?.Data,
                EditorMacroItemType.Image => ImageMacroItem?.Data,
                _ => null
            };

            return data is not null;
        }

        private void CloseFlyout_Button_Click(object sender, RoutedEventArgs e)
        {
            RaiseCloseRequest();
        }

        /// <summary>
        /// If the service manager or model info is missing, both flags stay at their default of
        /// false and no parameters are listed.
        /// </summary>
        private void SetConfigurationProperties(IMacroEditorItem item)
        {
            if (!TryGetServiceManager(out var serviceManager))
                return;

            if (!TryGetSimulationModelInfo(item, serviceManager, out var modelInfo))
                return;

            var configurationDto = modelInfo.Configuration;
            // A model with no configuration DTO shows no parameter list, but saving stays enabled
            // and no templates are fetched.
            if (configurationDto is null)
            {
                // Macro might only have ranged parameters for configuration
                HasConfigurations = false;
                HasStorableConfigurations = true;
                return;
            }
            FetchAvailableConfigurations(serviceManager, modelInfo);
            BuildConfigurationPropertyCollection(serviceManager, configurationDto);
        }

        private void FetchAvailableConfigurations(IEditorItemServiceManager serviceManager, SimulationModelInfo modelInfo)
        {
            AvailableConfigurations.Clear();
            var modelId = modelInfo.SimulationModelId;
            var resourceService = serviceManager.SimulationResourceCache;
            // Templates are looked up by the model's SimulationModelId; a model with no entry
            // cannot offer any.
            if (!resourceService.SimulationModelTemplates.TryGetValue(modelId, out var templates))
            {
                HasStorableConfigurations = false;
                return;
            }
            
            var configBuilder = serviceManager.ModelConfigurationBuilder;
            // Each template is converted with the same two true flags used for the current
            // configuration; conversions that return null are dropped.
            var availableConfigs = templates
                .Select(x => configBuilder.CreateModelConfiguration(x, true, true))
                .Where(x => x is not null);
            
            foreach (var config in availableConfigs)
            {
                if (config is null)
                    continue;

                AvailableConfigurations.Add(config);
            }
            
            HasStorableConfigurations = AvailableConfigurations.Count > 0;
        }
        
        /// <summary>
        /// Builds a collection on the view model with all properties from configurations. 
        /// </summary>
        private void BuildConfigurationPropertyCollection(IEditorItemServiceManager serviceManager, ModelConfigurationDto configurationDto)
        {
            var configBuilder = serviceManager.ModelConfigurationBuilder;
            // If the DTO cannot be converted, the previous list and HasConfigurations are left as
            // they were.
            var modelConfiguration = configBuilder.CreateModelConfiguration(configurationDto, true, true);
            if (modelConfiguration is null)
                return;
            
            // A lazy query; it is run again by AddRange, by the value overlay and by the handler
            // attachment, each time over the same ConfigurationParameter collection.
            var configParams = modelConfiguration.ConfigurationParameter
                .Where(x => x.IsConfig);

            _ConfigurationParameters.Clear();
            _ConfigurationParameters.AddRange(configParams);
            // Stored values are applied before the handlers are attached, so loading them does not
            // mark the panel unsaved.
            InitialiseParametersWithCurrentConfigurationValues(serviceManager, configParams);
            AddPropertyChangedHandler(configParams);
            // A List raises no collection-change events, so the view has to be refreshed by hand
            // to show the new rows.
            ConfigurationProperties.Refresh();
            
            HasConfigurations = _ConfigurationParameters.Count > 0;
        }

        private void InitialiseParametersWithCurrentConfigurationValues(
            IEditorItemServiceManager serviceManager,
            IEnumerable<ConfigurationParameter> parameters)
        {
            // Check if currently selected configuration contains configuration values for macro item
            // If it does, apply those configuration values to the parameters instead of using defaults
            // This is useful for recently placed macros that are not saved yet
            var userState = serviceManager.UserStateService;
            SimulationConfigurationDto? configuration;
            // The assignment happens inside the condition; because of short-circuiting,
            // Configuration is read only when a configuration is selected.
            if (!userState.IsConfigurationSelected || (configuration = userState.Configuration) is null)
            {
                Trace.TraceWarning("Cannot apply any configuration values, because no configuration was set");
                return;
            }
            
            var macroIdentifier = MacroSName;
            // Without a macro identifier there is nothing to match, so the parameters keep the
            // values from the model's configuration.
            if (string.IsNullOrWhiteSpace(macroIdentifier))
                return;
            
            var modelConfigurations = configuration.Configurations;
            // Uses the first stored model whose ModelIdentifier matches the macro name after
            // prefix stripping, for example "model_Pump" against "Pump".
            var modelConfiguration = modelConfigurations
                                     .FirstOrDefault(x => EqualWithoutPrefix(x.ModelIdentifier, macroIdentifier));
            if (modelConfiguration is null)
            {
                Trace.TraceWarning("Did not find model with identifier " + macroIdentifier + " in the current configuration (this is ok for recently placed models, since they have not been saved yet)");
                return;
            }

            foreach (var parameter in parameters)
            {
                ApplyConfigurationValues(parameter, modelConfiguration);
            }
        }

        /// <summary>
        /// Plain properties are searched first with a case-sensitive name match, so when a name
        /// appears in both lists the plain entry wins. The range list may be null, in which case
        /// only the plain list is searched.
        /// </summary>
        private static void ApplyConfigurationValues(ConfigurationParameter parameter, ModelConfigurationDto configuration)
        {
            var parameterName = parameter.Name;
            var configProps = configuration.ConfigurationProperties;
            var propertyDtos = configProps.ConfigurationProperties;
            var rangePropertyDtos = configProps.RangeConfigurationProperties;
            
            var foundProperty = propertyDtos.FirstOrDefault(x => x.PropertyName.Equals(parameterName));
            if (foundProperty is not null)
            {
                ApplyConfigurationValues(parameter, foundProperty);
                return;
            }

            if (rangePropertyDtos is null)
                return;

            var foundRangeProperty = rangePropertyDtos.FirstOrDefault(x => x.PropertyName.Equals(parameterName));
            if (foundRangeProperty is not null)
            {
                ApplyConfigurationValues(parameter, foundRangeProperty);
                return;
            }
            
            Trace.TraceWarning("Found no configuration for property with name " + parameterName);
        }
        
        private static void ApplyConfigurationValues(ConfigurationParameter parameter, ModelConfigurationPropertyDto propertyDto)
        {
            parameter.Apply(propertyDto);
        }

        /// <summary>
        /// A range DTO applied to a non-range parameter supplies only its StartValue; whether
        /// TrySetValue succeeds is not checked.
        /// </summary>
        private static void ApplyConfigurationValues(ConfigurationParameter parameter, ModelRangeConfigurationPropertyDto propertyDto)
        {
            if (parameter is RangeConfigurationParameter rangeParameter)
            {
                rangeParameter.Apply(propertyDto);
                return;
            }
            
            parameter.TrySetValue(propertyDto.StartValue);
        }

        private void AddPropertyChangedHandler(IEnumerable<ConfigurationParameter> parameters)
        {
            foreach (var parameter in parameters)
                parameter.PropertyChanged += Parameter_PropertyChanged;
        }

        private void RemovePropertyChangedHandler(IEnumerable<ConfigurationParameter> parameters)
        {
            foreach (var parameter in parameters)
                parameter.PropertyChanged -= Parameter_PropertyChanged;
        }

        private void Parameter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Any property change on any listed parameter counts as an edit, including changes
            // caused by applying a template.
            HasUnsavedChanges = true;
        }

        /// <summary>
        /// Exposed as ApplyConfigurationCommand. It copies the template's values onto the current
        /// parameters by exact name, and through the parameter change handler this marks the panel
        /// unsaved. Nothing is stored until the user saves.
        /// </summary>
        [RelayCommand]
        private void ApplyConfiguration(ModelConfiguration configuration)
        {
            // The command can be invoked with a null parameter from a binding even though the type
            // is not nullable.
            if (configuration is null)
                return;
            
            var configParameters = configuration.ConfigurationParameter;
            foreach (var otherParameter in configParameters)
            {
                var parameterName = otherParameter.Name;
                if (string.IsNullOrWhiteSpace(parameterName))
                    continue;
            
                var foundTargetParameter = _ConfigurationParameters
                    .FirstOrDefault(x => x.Name.Equals(parameterName));
                
                // Template parameters with no matching current parameter are skipped; the current
                // list holds only config parameters.
                if (foundTargetParameter is null)
                {
                    Trace.TraceInformation("Did not find parameter with name " + parameterName + ", it might be a input");
                    continue;
                }
                
                foundTargetParameter.Apply(otherParameter);
            }
        }

        private static bool TryGetSimulationModelInfo(
            IMacroEditorItem item,
            IEditorItemServiceManager serviceManager,
            [NotNullWhen(true)] out SimulationModelInfo? modelInfo)
        {
            modelInfo = null;
            // Looks up the model info by the item's ModelId in the resource cache; an unknown id
            // returns false with modelInfo left null.
            var id = item.ModelId;
            var resourceCache = serviceManager.SimulationResourceCache;
            return resourceCache.SimulationModels.TryGetValue(id, out modelInfo);
        }

        private bool TryGetServiceManager([NotNullWhen(true)] out IEditorItemServiceManager? serviceManager)
        {
            serviceManager = null;
            // Only macro items and image macro items provide a service manager; for components and
            // flip chips the method returns false, so configuration loading and saving are skipped
            // for them.
            switch (MacroType)
            {
                case EditorMacroItemType.Regular:
                    serviceManager = MacroItem.ServiceManager;
                    break;
                case EditorMacroItemType.Image:
                    serviceManager = ImageMacroItem.ServiceManager;
                    break;
                case EditorMacroItemType.EditorComponent:
                    break;
                case EditorMacroItemType.EditorFlipChip:
                    break;
            }
            
            return serviceManager is not null;
        }
    }
}
