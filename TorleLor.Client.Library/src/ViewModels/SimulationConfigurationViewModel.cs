/*
 * Backs the configuration screen for the simulation selected in the user state service. On
 * navigation it copies start time, end time, coordinate and model configurations from the state's
 * configuration storage into observable properties, then refreshes model templates from the
 * resource cache. Edits to time and coordinate flow back into that storage through the generated
 * change handlers, and the _CurrentlyUpdatingConfig flag stops that write-back while the view
 * model is loading values itself. Templates are grouped by model id, attached to each stored model
 * configuration and offered as a list for the selected one. Commands start the simulation, save
 * the configuration and record it as a recent project, or switch to related views.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using SiMon_Common.Extensions;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.EventArguments;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class SimulationConfigurationViewModel : SimulationClientBaseViewModel
    {
        private readonly IStartSimulationService _StartSimulationService;
        private readonly IStorageService _StorageService;
        private readonly IUserStateService _UserStateService;
        private readonly ISimulationResourceCacheService _ResourceCacheService;
        private readonly IModelConfigurationBuilder _ModelConfigurationBuilder;
        private readonly ILoggingManager _Logger;
        private readonly IDefinitionConfigurationService _DefinitionConfigurationService;
        /// <summary>
        /// Set only inside UpdateLocalConfigParameters; while true, the time and coordinate change
        /// handlers skip writing back, so loading values from storage does not echo them into the
        /// same storage.
        /// </summary>
        private bool _CurrentlyUpdatingConfig = false;

        /// <summary>
        /// Set true in UpdateAvailableModelConfigurationsForModel and false when the selected model
        /// configuration becomes null.
        /// </summary>
        [ObservableProperty]
        private bool _ModelIsSelected;

        public override string ViewModelTitle => "Configuration";

        [ObservableProperty]
        private DateTime _SimulationStartTime = TorleLor.Shared.Constants.DefaultConstants.Simulation.StartTime;

        [ObservableProperty]
        private DateTime _SimulationEndTime = TorleLor.Shared.Constants.DefaultConstants.Simulation.EndTime;

        /// <summary>
        /// Starts with an empty Guid and the default longitude and latitude; replaced by the
        /// storage's coordinate on each load.
        /// </summary>
        [ObservableProperty]
        private GeoCoordinate _GeoCoordinate = new(Guid.Empty, TorleLor.Shared.Constants.DefaultConstants.Simulation.Longitude, TorleLor.Shared.Constants.DefaultConstants.Simulation.Latitude);

        /// <summary>
        /// Longitude and Latitude follow GeoCoordinate only when the coordinate changes outside a
        /// load, through OnGeoCoordinateChanged.
        /// </summary>
        [ObservableProperty]
        private double _Longitude = TorleLor.Shared.Constants.DefaultConstants.Simulation.Longitude;

        [ObservableProperty]
        private double _Latitude = TorleLor.Shared.Constants.DefaultConstants.Simulation.Latitude;
        
        [ObservableProperty]
        private SimulationInfo _CurrentDefinition;
        
        [ObservableProperty]
        private SimulationConfigurationDto _SelectedConfiguration;

        [ObservableProperty]
        private MonitorSettings _GlobalMonitorSettings = new();

        [ObservableProperty]
        private ObservableCollection<ModelConfiguration> _ModelConfigurations = new();
        
        /// <summary>
        /// One template collection per distinct model id in SelectedConfiguration, filled by
        /// UpdateAvailableModelTemplates and read when a model configuration is selected.
        /// </summary>
        [ObservableProperty] 
        private Dictionary<Guid, ObservableCollection<ModelConfiguration>> _ModelConfigTemplates = new();
        
        [ObservableProperty] 
        private IDefinitionConfigurationManager _ModelConfigStorage;

        [ObservableProperty]
        private ModelConfiguration _SelectedModelConfiguration;
        
        
        /// <summary>
        /// Templates offered for the selected model configuration; SelectedStoredConfiguration is
        /// the one ApplyStoredConfiguration copies into it.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ModelConfiguration> _AvailableStoredConfigurations = new();
        
        [ObservableProperty]
        private ModelConfiguration _SelectedStoredConfiguration;
            
        public SimulationConfigurationViewModel(IStartSimulationService startSimulationService,
            IStorageService storageService, IUserStateService userStateService,
            ISimulationResourceCacheService resourceCacheService, IModelConfigurationBuilder modelConfigurationBuilder,
            ILoggingManager loggingManager,
            IDefinitionConfigurationService definitionConfigurationService,
            ISimulationApiService apiService, ISettingsService settingsService,
            IClientCommunicationService communicationService) : base(apiService,
            settingsService, communicationService)
        {
            _StartSimulationService = startSimulationService;
            _StorageService = storageService;
            _UserStateService = userStateService;
            _ResourceCacheService = resourceCacheService;
            _ModelConfigurationBuilder = modelConfigurationBuilder;
            _Logger = loggingManager;
            _DefinitionConfigurationService = definitionConfigurationService;
            // A change of the active configuration in user state reloads the local values through
            // this handler.
            userStateService.ActiveConfigurationChanged += UserStateService_ActiveConfigurationChanged;
        }

        /// <summary>
        /// Requires a selected simulation in the user state; without one it shows an error and
        /// navigates back before any property is set.
        /// </summary>
        public override async void OnNavigation(object payload)
        {
            base.OnNavigation(payload);

            var currentDefinition = _UserStateService.SelectedSimulation;
            if (currentDefinition == null)
            {
                await ShowErrorAsync("Invalid user state");
                NavigateBack(null);
                return;
            }

            CurrentDefinition = currentDefinition;
            await UpdateConfigurationSettings();
        }

        /// <summary>
        /// Reloads storage values and templates, then rebuilds the stored-configuration list for
        /// the still-selected model, because FetchAvailableModelTemplates puts new collections into
        /// ModelConfigTemplates and the old list would hold the previous ones.
        /// </summary>
        public override async void OnNavigationAfterBackNavigation(object payload)
        {
            base.OnNavigationAfterBackNavigation(payload);
            await UpdateConfigurationSettings();
            if (SelectedModelConfiguration!= null) 
            {
                UpdateAvailableModelConfigurationsForModel(SelectedModelConfiguration);
            }
        }

        /// <summary>
        /// Order matters: the local update sets ModelConfigStorage and SelectedConfiguration, which
        /// template grouping and SetViableTemplatesForModelConfigurations then read.
        /// </summary>
        private async Task UpdateConfigurationSettings()
        {
            UpdateLocalConfigParameters();
            await FetchAvailableModelTemplates();
        }

        [RelayCommand]
        private async Task FetchAvailableModelTemplates()
        {
            // A false result aborts before the template dictionary is cleared, so existing
            // templates stay in place.
            var shouldContinue = await HandleManualApiUpdateRequest();
            if (!shouldContinue)
                return;
            
            // Cleared before the fetch, so on failure the dictionary stays empty; the rebuild
            // below passes false because clearing again would change nothing.
            ModelConfigTemplates.Clear();
            var success = await _ResourceCacheService.UpdateModelTemplates();

            if (!success)
            {
                await ShowErrorAsync("Failed to fetch model templates");
                return;
            }
            
            UpdateAvailableModelTemplates(false);
        }

        /// <summary>
        /// Returns without changes when the cache has no templates; with clearCollection true the
        /// dictionary is cleared even when SelectedConfiguration then yields no model ids.
        /// </summary>
        private void UpdateAvailableModelTemplates(bool clearCollection = true)
        {
            if (_ResourceCacheService.SimulationModelTemplates == null || _ResourceCacheService.SimulationModelTemplates.Count == 0)
                return;

            var allModelConfigurations = _ResourceCacheService.SimulationModelTemplates;
            if (clearCollection)
                ModelConfigTemplates.Clear();

            // Each model id appears once even if several entries use it, and the set is null when
            // there is no selected configuration or entry list. Example: entries with ids A, A, B
            // give the set {A, B} and two dictionary keys.
            var modelIds = SelectedConfiguration?.Configurations?
                .Select(x => x.ModelID)
                .Distinct()
                .ToHashSet();

            if (modelIds == null)
                return;
            
            foreach (var id in modelIds)
            {
                // The empty collection is stored before the cache lookup, so a model without
                // cached templates still gets a key with no entries.
                ModelConfigTemplates[id] = new ObservableCollection<ModelConfiguration>();

                if (!allModelConfigurations.TryGetValue(id, out var resourceCacheEntry))
                {
                    Trace.TraceWarning($"Found no configurations for model with id '{id}'");
                    continue;
                }

                foreach (var config in resourceCacheEntry)
                {
                    // Templates without configuration properties are left out, and so are those
                    // whose properties carry the one fixed model id checked below.
                    if (config.ConfigurationProperties is null)
                    {
                        continue;
                    }

                    if (config.ConfigurationProperties.ModelID.ToString() == "1fd0960e-5212-46e1-878e-f39a0284bdc1")
                    {
                        continue;
                    }
                    
                    // A null result from the builder drops that template instead of adding a null
                    // entry.
                    var modelConfiguration = _ModelConfigurationBuilder.CreateModelConfiguration(config, true, true);
                    if (modelConfiguration == null)
                    {
                        continue;
                    }
                    ModelConfigTemplates[id].Add(modelConfiguration);
                }
            }
            
            // Runs after every key is filled, so each stored model configuration receives the full
            // template list of its model.
            SetViableTemplatesForModelConfigurations();
        }

        /// <summary>
        /// Matches stored model configurations to template collections by SimulationModelId;
        /// configurations without Info are skipped, and each receives a new list of the templates
        /// rather than the observable collection itself.
        /// </summary>
        private void SetViableTemplatesForModelConfigurations()
        {
            var configurationStorage = ModelConfigStorage;
            if (configurationStorage == null)
                return;
            
            var modelConfigurations = configurationStorage.ModelConfigurations;
            foreach (var (modelKey, templateCollection) in ModelConfigTemplates) 
            {
                var configsForModel = 
                    modelConfigurations.Where(x => x.Info != null && x.Info.SimulationModelId == modelKey);

                foreach (var config in configsForModel)
                {
                    config.AddApplicableModelTemplates(templateCollection.ToList());
                }
            }
        }

        [RelayCommand]
        private async Task StartSimulation()
        {
            // Navigation to the status view happens only when the start service reports success.
            var started = await _StartSimulationService.StartSimulation();
            if (!started)
                return;
            await SwitchViewAsync<SimulationStatusViewModel>(new SimulationStatusParameter(true), false);
        }

        [RelayCommand]
        private async Task SaveAsNewConfiguration()
        {
            // The progress notification is hidden on failure and marked finished only after the
            // recent project entry has been stored.
            var controller = await ShowIndeterminedProgressAsync("Please wait, saving configuration..");
            var saved = await _DefinitionConfigurationService.SaveUserStateConfigurationAsNewConfiguration();
            if (!saved)
            {
                controller.HideNotification();
                return;
            }
            await UpdateRecentProject();
            controller.SetFinished(true, "Finished saving configuration");
        }
        
        [RelayCommand]
        private async Task SaveCurrentConfiguration()
        {
            var controller = await ShowIndeterminedProgressAsync("Please wait, saving configuration..");
            // Same flow as SaveAsNewConfiguration; only the service method called differs.
            var saved = await _DefinitionConfigurationService.SaveUserStateConfiguration();
            if (!saved)
            {
                controller.HideNotification();
                return;
            }
            await UpdateRecentProject();
            controller.SetFinished(true, "Finished saving configuration");
        }

        [RelayCommand]
        private async Task ChangeConfiguration()
        {
            await SwitchViewAsync<ConfigurationManagerViewModel>();
        }
        
        [RelayCommand]
        private void NavigateToListOfModels()
        {
            SwitchView<SimulationModelsViewModel>();
        }
        
        [RelayCommand]
        private async Task ApplyGlobalMonitorSettingsToConfiguration()
        {
            // Nothing happens without settings or without a selected configuration holding at
            // least one property monitor; each monitor receives the same settings instance.
            if (GlobalMonitorSettings == null) return;

            if (SelectedModelConfiguration == null || 
                SelectedModelConfiguration.PropertyMonitors == null || 
                SelectedModelConfiguration.PropertyMonitors.Count <= 0)
                return;

            foreach (var monitor in SelectedModelConfiguration.PropertyMonitors)
            {
                monitor.Apply(GlobalMonitorSettings, false);                
            }
            
            // Awaiting a completed task only gives the command its async Task shape.
            await Task.CompletedTask;
        }
        
        [RelayCommand]
        private async Task ResetGlobalMonitorSettingsToDefault()
        {
            // Replacing the instance raises the property change, so bound views show the default
            // values.
            GlobalMonitorSettings = new MonitorSettings();
            await Task.CompletedTask;
        }
        
        [RelayCommand]
        private async Task ApplyStoredConfiguration()
        {
            // Both selections are read once into locals, so the null check and the apply use the
            // same objects.
            var currentConfiguration = SelectedModelConfiguration;
            var currentStoredConfiguration = SelectedStoredConfiguration;
            
            if (currentConfiguration == null || currentStoredConfiguration == null)
                return;
            
            // Copies the chosen template's values into the selected model configuration in place.
            currentConfiguration.Apply(currentStoredConfiguration);
            
            await Task.CompletedTask;
        }

        [RelayCommand]
        private async Task GoToModelConfigurationManager()
        {
            // The model info becomes the navigation payload; without a selected configuration or
            // its Info nothing happens.
            var modelInfo = SelectedModelConfiguration?.Info;
            if (modelInfo == null)
                return;
            
            await SwitchViewAsync<ModelConfigurationsViewModel>(modelInfo, true);
        }
        
        /// <summary>
        /// Records the simulation id and configuration identifier currently held in user state as a
        /// recent project.
        /// </summary>
        private async Task UpdateRecentProject()
        {
            var definitionId = _UserStateService.SelectedSimulationId;
            var identifier = _UserStateService.ConfigurationIdentifier;
            await UpdateRecentProject(definitionId, identifier);
        }
        
        private async Task UpdateRecentProject(Guid simulationId, string configIdentifier)
        {
            var project = new RecentProject()
            {
                SimulationId = simulationId,
                ConfigurationIdentifier = configIdentifier
            };
            await _StorageService.StoreRecentProject(project);
        }

        /// <summary>
        /// SelectedConfiguration is taken from user state first, then set again from the storage if
        /// one exists; templates are not regrouped on this path.
        /// </summary>
        private void UserStateService_ActiveConfigurationChanged(object sender,
            SimulationSelectionEventArgs e)
        {
            SelectedConfiguration = _UserStateService.Configuration;
            UpdateLocalConfigParameters();
        }

        /// <summary>
        /// Returns early when user state has no storage; the try/finally clears the flag even if a
        /// storage getter throws, so later user edits are still written back.
        /// </summary>
        protected virtual void UpdateLocalConfigParameters()
        {
            var configurationStorage = _UserStateService.ConfigurationStorage;
            if (configurationStorage == null)
                return;
            try
            {
                _CurrentlyUpdatingConfig = true;
                ModelConfigStorage = configurationStorage;
                SelectedConfiguration = configurationStorage.Configuration;
                SimulationStartTime = configurationStorage.SimulationStartTime;
                SimulationEndTime = configurationStorage.SimulationEndTime;
                GeoCoordinate = configurationStorage.GeoCoordinate;
                // The collection is cleared, metadata is attached to each configuration, then a
                // new collection sorted by DisplayName replaces it. Example: names "Wind" and
                // "Battery" end up as "Battery", "Wind".
                ModelConfigurations.Clear();
                var activeModelConfigurations = configurationStorage.ModelConfigurations.ToList();
                foreach (var modelConfiguration in activeModelConfigurations)
                {
                    AddMetaDataToConfigurationParameters(modelConfiguration);
                }
                ModelConfigurations = new ObservableCollection<ModelConfiguration>(activeModelConfigurations.OrderBy(x => x.DisplayName).ToList());
            }
            finally
            {
                _CurrentlyUpdatingConfig = false;
            }
        }

        /// <summary>
        /// Finds the cached model by SimulationModelId and copies property metadata onto each
        /// parameter, choosing range or plain properties by CanUseRange and matching by property
        /// name; parameters without a match keep their current metadata.
        /// </summary>
        private void AddMetaDataToConfigurationParameters(ModelConfiguration modelConfig)
        {
            if (modelConfig == null || modelConfig.Info == null)
                return;

            if (!_ResourceCacheService.SimulationModels.TryGetValue(modelConfig.Info.SimulationModelId, out var resourceCacheEntry))
                return;

            if (resourceCacheEntry == null || resourceCacheEntry.Configuration == null)
                return;
            
            var activeModelConfigurationProperties = resourceCacheEntry.Configuration.ConfigurationProperties;
            foreach (var item in modelConfig.ConfigurationParameter)
            {
                // Range-capable parameters look only in the range property list; others look only
                // in the plain list, so a name present in just the other list is not matched.
                if (item.CanUseRange)
                {
                    if (activeModelConfigurationProperties.RangeConfigurationProperties == null)
                    {
                        continue;
                    }

                    var rangeConfigProp =
                        activeModelConfigurationProperties.RangeConfigurationProperties.FirstOrDefault(x =>
                            x.PropertyName == item.Name);
                    if (rangeConfigProp == null || rangeConfigProp.MetaData == null)
                    {
                        continue;
                    }

                    item.MetaData = ConvertMetaDataFromDTO(rangeConfigProp.MetaData);
                }
                else
                {
                    if (activeModelConfigurationProperties.ConfigurationProperties == null)
                    {
                        continue;
                    }

                    var configProp =
                        activeModelConfigurationProperties.ConfigurationProperties.FirstOrDefault(x =>
                            x.PropertyName == item.Name);
                    if (configProp == null || configProp.MetaData == null)
                    {
                        continue;
                    }

                    item.MetaData = ConvertMetaDataFromDTO(configProp.MetaData);
                }

                // Reached only after metadata was assigned; skipped parameters never reach this
                // check.
                AnalyseMetaDataToShowCustomInputDialog(item);
            }
        }

        /// <summary>
        /// Only data-source parameters are affected: any metadata entry whose value is exactly
        /// "DataSource" turns on the special selection dialogue, and this method never turns it off
        /// again.
        /// </summary>
        private static void AnalyseMetaDataToShowCustomInputDialog(ConfigurationParameter parameter)
        {
            if (parameter is not DataSourceConfigurationParameter dataSource)
            {
                return;
            }
            if (parameter.MetaData == null || parameter.MetaData.Count <= 0)
            {
                return;
            }

            var metaDataCollection = parameter.MetaData;
            var dataSourceProperty = metaDataCollection.Find(x => x.Value == "DataSource");
            if (dataSourceProperty != null)
            {
                dataSource.ShowSpecialSelectionDialogueOption =  true;
                dataSource.DialogueSelection = "DataSource";
            }
        }

        /// <summary>
        /// Null input gives an empty list instead of null; each DTO's description and value are
        /// copied into a new PropertyMetaData.
        /// </summary>
        private List<PropertyMetaData>? ConvertMetaDataFromDTO(List<PropertyMetaDataDto>? metaDataDtos)
        {
            if (metaDataDtos == null)
                return [];
            
            var convertedMetaData = new List<PropertyMetaData>();
            foreach (var metaDataDto in metaDataDtos)
            {
                var metaData = new PropertyMetaData { Description = metaDataDto.Description, Value = metaDataDto.Value };
                convertedMetaData.Add(metaData);
            }
            return convertedMetaData;
        }
        
        /// <summary>
        /// Clears the selection first, then fills the list from ModelConfigTemplates, preferring a
        /// template marked IsDefault and falling back to the first; the selection stays null when
        /// the model has no key or no templates.
        /// </summary>
        private void UpdateAvailableModelConfigurationsForModel(ModelConfiguration? value)
        {
            SelectedStoredConfiguration = null;
            if (value is not { } selectedConfig)
                return;

            ModelIsSelected = true;
            // The list is cleared only once a configuration is known; with no model id or no
            // dictionary key it stays empty.
            AvailableStoredConfigurations.Clear();

            if (selectedConfig.Info?.SimulationModelId is not {} modelId)
                return;

            if (!ModelConfigTemplates.TryGetValue(modelId, out var templateConfigs))
                return;
            AvailableStoredConfigurations.AddRange(templateConfigs);
            SelectedStoredConfiguration = AvailableStoredConfigurations.FirstOrDefault(x => x.IsDefault);
            if (SelectedStoredConfiguration == null)
            {
                SelectedStoredConfiguration = AvailableStoredConfigurations.FirstOrDefault();
            }
        }

        /// <summary>
        /// Writes user edits back into the storage; skipped during a load and when user state has
        /// no storage.
        /// </summary>
        partial void OnSimulationStartTimeChanged(DateTime value)
        {
            if (_CurrentlyUpdatingConfig) 
                return;
            var configurationStorage = _UserStateService.ConfigurationStorage;
            if (configurationStorage == null)
                return;
            configurationStorage.SimulationStartTime = value;
        }

        /// <summary>
        /// Mirrors the start time handler for the end time.
        /// </summary>
        partial void OnSimulationEndTimeChanged(DateTime value)
        {
            if (_CurrentlyUpdatingConfig) 
                return;
            var configurationStorage = _UserStateService.ConfigurationStorage;
            if (configurationStorage == null)
                return;
            configurationStorage.SimulationEndTime = value;
        }

        /// <summary>
        /// Longitude and Latitude follow the new coordinate only on this path, so after a load they
        /// keep their previous values.
        /// </summary>
        partial void OnGeoCoordinateChanged(GeoCoordinate value)
        {
            if (_CurrentlyUpdatingConfig)
                return;
            
            var configurationStorage = _UserStateService.ConfigurationStorage;
            if (configurationStorage == null)
                return;
            
            configurationStorage.GeoCoordinate = value;
            Longitude = value.Longitude;
            Latitude = value.Latitude;
        }

        /// <summary>
        /// A null selection clears the flag and the template list; otherwise the list is rebuilt
        /// for the newly selected model.
        /// </summary>
        partial void OnSelectedModelConfigurationChanged(ModelConfiguration? value)
        {
            SelectedStoredConfiguration = null;
            if (value is not { } selectedConfig)
            {
                ModelIsSelected = false;
                AvailableStoredConfigurations.Clear();
                return;
            }
            
            UpdateAvailableModelConfigurationsForModel(selectedConfig);
        }
    }
}
