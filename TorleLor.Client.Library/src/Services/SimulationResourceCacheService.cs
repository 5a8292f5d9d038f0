/*
 * Keeps in-memory dictionaries of simulation models, model templates (configurations), simulation
 * definitions and data sources, and refreshes them from the simulation API on demand. Each public
 * Update method returns false at once when the API is disabled. Otherwise it fetches and branches
 * on the three OneOf outcomes (success, no content, error), then records a timestamp and a success
 * flag; only the error outcome counts as failure. A model refresh also rebuilds the macro
 * templates in the shared cache service and attaches full configurations and display images.
 * Template refreshes create defaults and fill StoredConfigurations only for models already in
 * SimulationModels, so running UpdateModels first lets templates reach every model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services
{
    public class SimulationResourceCacheService : ISimulationResourceCacheService
    {
        private readonly ISimulationApiService _SimulationApiService;
        private readonly IModelDisplayCacheService _ImageCacheService;
        private readonly IMapper _Mapper;
        private readonly INotificationManagerService _NotificationManagerService;
        private readonly ICacheService _CacheService;

        /// <summary>
        /// The four dictionaries are created here and never replaced, because the properties are
        /// get-only and every update clears or mutates them. Callers holding a reference to one of
        /// them therefore see later refreshes in place.
        /// </summary>
        public SimulationResourceCacheService(
            ISimulationApiService simulationApiService,
            IModelDisplayCacheService localImageCacheService,
            IMapper mapper,
            INotificationManagerService notificationManagerService,
            ICacheService cacheService)
        {
            _SimulationApiService = simulationApiService;
            _ImageCacheService = localImageCacheService;
            _Mapper = mapper;
            _NotificationManagerService = notificationManagerService;
            _CacheService = cacheService;

            SimulationModels         = new();
            SimulationDefinitions    = new();
            DataSources              = new();
            SimulationModelTemplates = new();

            // Subscribing keeps this instance referenced by the API service's event for as long as
            // that service lives, and the handler below takes no action on a status change.
            simulationApiService.StatusChanged += SimulationApiService_StatusChanged;
        }

        private void SimulationApiService_StatusChanged(object? sender, ApiStatus e)
        {
        }

        /// <summary>
        /// Every Update method checks this first and returns false without touching any timestamp
        /// or success flag when the API service reports it is disabled.
        /// </summary>
        public bool UpdatesAreDisabled => _SimulationApiService.IsDisabled;

        /// <summary>
        /// Written by every Update method that gets past the disabled check, on error as well as
        /// success, so it always equals the newest of the four per-resource timestamps.
        /// </summary>
        public DateTime LastUpdate                      { get; private set; }
        public DateTime LastDefinitionsUpdate           { get; private set; }
        public bool     LastDefinitionsUpdateWasSuccessful { get; private set; }
        public DateTime LastModelsUpdate                { get; private set; }
        public bool LastModelsUpdateWasSuccessful       { get; private set; }
        public DateTime LastModelTemplateUpdate         { get; private set; }
        public bool     LastModelTemplateUpdateWasSuccessful { get; private set; }
        public DateTime LastDataSourcesUpdate           { get; private set; }
        public bool     LastDataSourcesUpdateWasSuccessful  { get; private set; }

        public Dictionary<Guid, SimulationModelInfo> SimulationModels         { get; }
        public Dictionary<Guid, SimulationInfo> SimulationDefinitions         { get; }
        public Dictionary<Guid, DataSource> DataSources                       { get; }
        public Dictionary<Guid, List<ModelConfigurationDto>> SimulationModelTemplates { get; }

        #region Simulations Models

        /// <summary>
        /// The default! parameter lets callers omit settings; the null that arrives is replaced
        /// with UpdateSettings.Default before any notification decision reads it.
        /// </summary>
        public async Task<bool> UpdateModels(UpdateSettings settings = default!)
        {
            if (UpdatesAreDisabled)
                return false;

            settings ??= UpdateSettings.Default;

            SimulationModelWithMetaDataApiResults result = await _SimulationApiService
                .Resources.GetSimulationModelsWithMetaData();

            // On success the model cache and macro templates are rebuilt. On no content both are
            // cleared and listeners notified, but SimulationModelTemplates is left as it was. On
            // error the existing models stay cached and only a notification may be shown.
            await result.Match(
                e => UpdateAvailableSimulationModels(e.Value),
                noContent =>
                {
                    SimulationModels.Clear();
                    _CacheService.MacroTemplates.Clear();
                    _CacheService.SendAvailableMacroTemplatesUpdateNotification(collectionWasUpdated: false);
                    return HandleNoContent("No simulation models found", noContent, settings);
                },
                error => HandleError("Error while fetching simulations models", error, settings)
            );

            // IsT2 is the error case, so no content counts as success. For example, an empty
            // server list clears the cache and still returns true.
            var success = !result.IsT2;
            LastModelsUpdateWasSuccessful = success;

            var timestamp = DateTime.Now;
            LastModelsUpdate = timestamp;
            LastUpdate       = timestamp;

            return success;
        }

        /// <summary>
        /// Refreshes templates for all models at once. Default templates are created and
        /// StoredConfigurations are refilled after the Match for every outcome, so even after an
        /// error the templates already held are pushed back onto the models.
        /// </summary>
        public async Task<bool> UpdateModelTemplates(UpdateSettings settings = default!)
        {
            if (UpdatesAreDisabled)
                return false;

            settings ??= UpdateSettings.Default;

            ModelConfigsApiResult result = await _SimulationApiService
                .ModelConfigs.GetConfigsForAllModels();

            await result.Match(
                e => UpdateAvailableSimulationModelTemplates(e.Value),
                noContent => HandleNoModelTemplates(),
                error => HandleError("Error while fetching simulations models templates", error, settings)
            );

            await CreateDefaultModelTemplates();
            UpdateModelConfigurations();

            var success = !result.IsT2;
            LastModelTemplateUpdateWasSuccessful = success;

            var timestamp = DateTime.Now;
            LastModelTemplateUpdate = timestamp;
            LastUpdate              = timestamp;

            return success;
        }

        /// <summary>
        /// Refreshes one model's templates only. No content replaces that model's list with an
        /// empty one rather than removing it, and the lists of every other model are left
        /// untouched.
        /// </summary>
        public async Task<bool> UpdateModelTemplates(Guid modelId, UpdateSettings settings = default!)
        {
            if (UpdatesAreDisabled)
                return false;

            settings ??= UpdateSettings.Default;

            ModelConfigsApiResult result = await _SimulationApiService
                .ModelConfigs.GetConfigsForModel(modelId);

            await result.Match(
                e => UpdateAvailableSimulationModelTemplates(modelId, e.Value),
                noContent => UpdateAvailableSimulationModelTemplates(modelId, new List<ModelConfigurationDto>()),
                error => HandleError("Error while fetching simulations models templates", error, settings)
            );

            await CreateDefaultModelTemplates();
            UpdateModelConfigurations();

            var success = !result.IsT2;
            LastModelTemplateUpdateWasSuccessful = success;

            var timestamp = DateTime.Now;
            LastModelTemplateUpdate = timestamp;
            LastUpdate              = timestamp;

            return success;
        }

        /// <summary>
        /// Used for the no-content outcome: with nothing on the server, every model's list is
        /// dropped, so each cached model then receives only a default template built from its own
        /// configuration.
        /// </summary>
        private async Task HandleNoModelTemplates()
        {
            SimulationModelTemplates.Clear();
            await CreateDefaultModelTemplates();
            UpdateModelConfigurations();
        }

        #endregion

        #region Simulation Definition

        /// <summary>
        /// Unlike the other updates, this clears the cache before fetching, so when the fetch fails
        /// the definitions stay empty instead of keeping the previous entries.
        /// </summary>
        public async Task<bool> UpdateSimulationDefinitions(UpdateSettings settings = default!)
        {
            if (UpdatesAreDisabled)
                return false;

            settings ??= UpdateSettings.Default;

            SimulationDefinitions.Clear();
            var success = UpdateResourceSimulations(settings);

            // The await is placed left of the || so the fetch always runs; written the other way
            // round, a true value from the first step would short-circuit and skip it. Because
            // UpdateResourceSimulations returns false, the result here equals the
            // created-simulations outcome.
            success = await UpdateCreatedSimulations(settings) || success;

            LastDefinitionsUpdateWasSuccessful = success;

            var timestamp = DateTime.Now;
            LastDefinitionsUpdate = timestamp;
            LastUpdate            = timestamp;

            return success;
        }

        private bool UpdateResourceSimulations(UpdateSettings settings)
        {
            return false;
        }

        /// <summary>
        /// Fetches all simulation definitions. Entries are only added or overwritten by id, relying
        /// on the caller's earlier Clear, and the return value is false only for the error outcome.
        /// </summary>
        private async Task<bool> UpdateCreatedSimulations(UpdateSettings settings)
        {
            SimulationDefinitionEntryApiResults result = await _SimulationApiService
                .SimulationDefinitions.GetAllSimulationDefinitions();

            await result.Match(
                success => UpdateAvailableSimulations(success.Value),
                noContent => HandleNoContent("No simulations found", noContent, settings),
                error => HandleError("Error while fetching simulations", error, settings)
            );

            return !result.IsT2;
        }

        #endregion

        #region Data Source

        /// <summary>
        /// Same pattern as UpdateModels: success rebuilds the dictionary, no content empties it,
        /// and an error keeps whatever was cached before.
        /// </summary>
        public async Task<bool> UpdateDataSources(UpdateSettings settings = default!)
        {
            if (UpdatesAreDisabled)
                return false;
            settings ??= UpdateSettings.Default;


            DataReaderApiResults result = await _SimulationApiService
                .DataSources.GetAllDataReader();

            await result.Match(
                e => UpdateAvailableDataSources(e.Value),
                noContent =>
                {
                    DataSources.Clear();
                    return HandleNoContent("No data sources found", noContent, settings);
                },
                error => HandleError("Error while fetching data sources", error, settings)
            );

            var success = !result.IsT2;
            LastDataSourcesUpdateWasSuccessful = success;

            var timestamp = DateTime.Now;
            LastDataSourcesUpdate = timestamp;
            LastUpdate            = timestamp;

            return success;
        }

        #endregion

        #region Common

        /// <summary>
        /// Returns a completed task when the setting is off, so every Match branch yields a Task
        /// the caller can await the same way.
        /// </summary>
        private async Task HandleNoContent(string message, NoContent noContent, UpdateSettings settings)
        {
            Task task = settings.ShowNotificationForNoContent ?
                ShowInformationAsync(message, noContent) :
                Task.CompletedTask;

            await task;
        }

        private async Task HandleError(string message, Error<ErrorData> error, UpdateSettings settings)
        {
            Task task = settings.ShowNotificationForError ?
                ShowErrorAsync(message, error) :
                Task.CompletedTask;

            await task;
        }

        #endregion

        #region Update Simulation Models

        /// <summary>
        /// Rebuilds models and macro templates together, keyed by SimulationModelId. With duplicate
        /// ids the last mapped model wins in the dictionary, but each duplicate's MetaTemplate is
        /// still added. Configurations are attached before images, and listeners are notified only
        /// after both steps.
        /// </summary>
        private async Task UpdateAvailableSimulationModels(List<SimulationModelWithEditorDataDto> simulationModels)
        {
            SimulationModels.Clear();
            _CacheService.MacroTemplates.Clear();

            IEnumerable<SimulationModelInfo> mappedModels = _Mapper.Map<IEnumerable<SimulationModelInfo>>(simulationModels);
            foreach (SimulationModelInfo mappedModel in mappedModels)
            {
                Guid id = mappedModel.SimulationModelId;

                SimulationModels[id] = mappedModel;
                _CacheService.MacroTemplates.Add(mappedModel.MetaTemplate);
            }

            await UpdateModelConfigurationProperties();
            await UpdateModelImages();

            _CacheService.SendAvailableMacroTemplatesUpdateNotification(collectionWasUpdated: false);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Both no content and error land in the failure branch: a headerless error is shown and
        /// each model keeps the Configuration it got from mapping.
        /// </summary>
        private async Task UpdateModelConfigurationProperties()
        {
            var modelConfigurationsResult = await _SimulationApiService.Resources.GetFullConfigurationForModels();
            if (!modelConfigurationsResult.TryPickT0(
                out Success<List<ModelConfigurationDto>> modelConfigurations, out _))
            {
                _NotificationManagerService.ShowError("", "Failed to retrieve model configurations",
                    TextNotificationArgs.Headerless);
                
                return;
            }

            foreach (ModelConfigurationDto modelConfiguration in modelConfigurations.Value)
            {
                var id = modelConfiguration.ModelID;
                // Configurations for models not currently cached are ignored rather than creating
                // new entries.
                if (!SimulationModels.TryGetValue(id, out SimulationModelInfo? modelInfo))
                {
                    continue;
                }

                modelInfo.Configuration = modelConfiguration;
            }
        }

        /// <summary>
        /// A progress notification is shown before synchronizing and marked finished afterwards.
        /// Models with no display data keep their previous HasDisplayImage and ImagePath; nothing
        /// is reset to false.
        /// </summary>
        private async Task UpdateModelImages()
        {
            ProgressNotificationController controller = _NotificationManagerService.ShowIndeterminedProgress(
                "", "Please wait, fetching images", NotificationArgs.Headerless);

            await _ImageCacheService.SynchronizeModelData();
            controller.SetFinished(true, "Fetched images");

            foreach ((Guid id, SimulationModelInfo model) in SimulationModels)
            {
                if (_ImageCacheService.ModelDisplayData.TryGetValue(id, out ModelDisplayData? imageData))
                {
                    model.HasDisplayImage = true;
                    model.ImagePath       = imageData.Path;
                }
            }
        }

        #endregion

        #region Update Model Templates

        /// <summary>
        /// Groups fetched configurations by ModelID after clearing all lists. For example, configs
        /// a1 and a2 for model A and b1 for B give {A: [a1, a2], B: [b1]}. Entries with an empty
        /// ModelID are skipped.
        /// </summary>
        private async Task UpdateAvailableSimulationModelTemplates(List<ModelConfigurationDto> fetchedTemplates)
        {
            SimulationModelTemplates.Clear();
            foreach (ModelConfigurationDto config in fetchedTemplates)
            {
                var modelId = config.ModelID;

                if (modelId == Guid.Empty)
                {
                    continue;
                }

                if (!SimulationModelTemplates.TryGetValue(modelId, out var list))
                {
                    SimulationModelTemplates.TryAdd(modelId, new List<ModelConfigurationDto>(1) { config });
                }
                else
                {
                    // Guards against a key that exists with a null list, replacing it before the
                    // add so the Add cannot hit null.
                    if (SimulationModelTemplates[modelId] == null)
                        SimulationModelTemplates[modelId] = new();
                    SimulationModelTemplates[modelId].Add(config);
                }
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Reuses the existing list object when one is present, clearing and refilling it, so any
        /// reference already held to that list sees the new contents.
        /// </summary>
        private async Task UpdateAvailableSimulationModelTemplates(Guid modelId, List<ModelConfigurationDto> fetchedTemplates)
        {
            if (!SimulationModelTemplates.TryGetValue(modelId, out List<ModelConfigurationDto>? configs))
            {
                configs = new List<ModelConfigurationDto>();
                SimulationModelTemplates[modelId] = configs;
            }

            configs.Clear();
            configs.AddRange(fetchedTemplates);

            await Task.CompletedTask;
        }

        /// <summary>
        /// For each cached model with a non-empty id, a non-null entry and a non-blank name,
        /// ensures its template list holds an entry whose IsDefault is true. Models without a list,
        /// or whose list lacks such an entry, get their configuration appended as the default.
        /// </summary>
        private async Task CreateDefaultModelTemplates()
        {
            foreach ((Guid modelId, SimulationModelInfo? model) in SimulationModels)
            {
                if (modelId == Guid.Empty || model == null)
                {
                    continue;
                }

                var modelName = model.Name;
                if (string.IsNullOrWhiteSpace(modelName))
                {
                    continue;
                }

                if (!SimulationModelTemplates.TryGetValue(modelId, out List<ModelConfigurationDto>? templates))
                {
                    await CreateAndAddDefaultModelTemplate(model);
                    continue;
                }

                // A list that exists but holds no IsDefault entry is treated the same as a missing
                // list.
                ModelConfigurationDto? defaultConfiguration = templates.FirstOrDefault(x => x.IsDefault);
                if (defaultConfiguration != null)
                {
                    continue;
                }

                await CreateAndAddDefaultModelTemplate(model);
            }
        }

        /// <summary>
        /// Uses the model's already attached Configuration when present and only asks the API
        /// otherwise. If that request yields no content or an error, the method returns without
        /// adding anything, and the model keeps whatever list it had. This code does not set
        /// IsDefault on the added configuration.
        /// </summary>
        private async Task CreateAndAddDefaultModelTemplate(SimulationModelInfo model)
        {
            Guid modelId = model.SimulationModelId;

            // Set Default Template
            ModelConfigurationDto? modelConfigurationDto = model.Configuration;
            if (modelConfigurationDto == null)
            {
                SingleSimulationModelFullConfigurationApiResult modelConfigFetchResult = await _SimulationApiService
                    .Resources.GetFullConfigurationForModel(modelId.ToString());

                if (!modelConfigFetchResult.TryPickT0(
                    out Success<ModelConfigurationDto> success,
                    out OneOf<NoContent, Error<ErrorData>> _))
                    return;

                modelConfigurationDto = success.Value;
            }

            if (!SimulationModelTemplates.TryGetValue(modelId, out List<ModelConfigurationDto>? ch))
            {
                SimulationModelTemplates.TryAdd(modelId, new List<ModelConfigurationDto>(1) { modelConfigurationDto });
            }
            else
            {
                SimulationModelTemplates[modelId].Add(modelConfigurationDto);
            }
        }

        /// <summary>
        /// Copies each model's template list into its StoredConfigurations after clearing them. A
        /// model without a list ends up with no stored configurations, and a trace warning is
        /// written for it.
        /// </summary>
        private void UpdateModelConfigurations()
        {
            foreach ((Guid modelId, SimulationModelInfo? model) in SimulationModels)
            {
                // Clear configurations
                model.StoredConfigurations.Clear();

                // For model let us update the model Configurations
                if (!SimulationModelTemplates.TryGetValue(modelId, out List<ModelConfigurationDto>? modelConfigurations))
                {
                    System.Diagnostics.Trace.TraceWarning($"Found model without model templates: {modelId}");
                    continue;
                }

                foreach (ModelConfigurationDto templateDto in modelConfigurations)
                {
                    model.StoredConfigurations.Add(templateDto);
                }
            }
        }

        #endregion

        #region Update Simulation Definitions

        /// <summary>
        /// Maps DTOs to SimulationInfo and overwrites entries by id; it does not clear the
        /// dictionary itself.
        /// </summary>
        private async Task UpdateAvailableSimulations(List<SimulationDto> simulations)
        {
            IEnumerable<SimulationInfo> mappedSimulations = _Mapper.Map<IEnumerable<SimulationInfo>>(simulations);
            foreach (SimulationInfo mappedSimulation in mappedSimulations)
            {
                Guid id = mappedSimulation.SimulationId;

                SimulationDefinitions[id] = mappedSimulation;
            }

            await Task.CompletedTask;
        }

        /// <summary>
        /// Builds entries by hand, using Identifier as the name and marking each one user-created.
        /// A duplicate ID keeps the later entry.
        /// </summary>
        private async Task UpdateAvailableSimulations(List<SimulationDefinitionDTO> simulations)
        {

            foreach (SimulationDefinitionDTO simulation in simulations)
            {
                Guid id = simulation.ID;

                SimulationInfo info = new()
                {
                    Name             = simulation.Identifier,
                    Description      = simulation.Description,
                    SimulationId     = id,
                    IsUserCreated    = true,
                };

                SimulationDefinitions[id] = info;
            }

            await Task.CompletedTask;
        }
        #endregion

        #region Update data source

        /// <summary>
        /// Clears the dictionary and then stores each mapped source by Id, so duplicate ids keep
        /// the last one and sources missing from the response are dropped.
        /// </summary>
        private async Task UpdateAvailableDataSources(List<DataReaderDTO> dataSources)
        {
            DataSources.Clear();

            IEnumerable<DataSource> mappedSources = _Mapper.Map<IEnumerable<DataSource>>(dataSources);
            foreach (DataSource mappedSource in mappedSources)
            {
                Guid id = mappedSource.Id;
                DataSources[id] = mappedSource;
            }

            await Task.CompletedTask;
        }

        #endregion

        #region Notifications
        /// <summary>
        /// Appends the server's no-content message when it is not blank. For example, "No data
        /// sources found" plus a server text "none configured" becomes "No data sources found: none
        /// configured".
        /// </summary>
        protected async Task ShowInformationAsync(string message, NoContent noContent)
        {
            await Task.CompletedTask;

            var noContentMessage = noContent.Message;
            if (!string.IsNullOrWhiteSpace(noContentMessage))
            {
                // Append no content message.
                message = $"{message}: {noContentMessage}";
            }

            _NotificationManagerService.ShowInformation("Received no content", message);
        }

        /// <summary>
        /// Shorthand used by HandleError: the header is fixed to "Error" and is hidden via
        /// showHeader false.
        /// </summary>
        protected async Task ShowErrorAsync(string message, Error<ErrorData> error)
        {
            await ShowErrorAsync("Error", message, error, showHeader: false);
        }
        /// <summary>
        /// An exception-based details object is used when ErrorData carries an exception and a
        /// plain text one otherwise; in both cases HideAutomatically is set to false.
        /// </summary>
        protected async Task ShowErrorAsync(string header, string message, Error<ErrorData> error, bool showHeader = true)
        {
            ErrorData errorData = error.Value;

            NotificationDetails details = errorData.Exception is {} exception ?
                new ExceptionNotificationDetails(errorData.Message, exception) :
                new TextNotificationDetails(errorData.Message);

            TextNotificationArgs args = new()
            {
                Details = details,
                ShowHeader = showHeader,
                HideAutomatically = false
            };

            await Task.CompletedTask;

            _NotificationManagerService.ShowError(header, message, args);
        }
        #endregion
    }
}
