/*
 * Backs a view for choosing a simulation definition, editing its per-model settings, saving or
 * deleting named configurations through the API, and starting a run. Definitions are copied from
 * the resource cache service into Definitions. Selecting a definition requests its model layout
 * from the API, builds editable ModelConfiguration objects through the configuration builder, and
 * then selects a configuration named "Default" if there is one. Selecting a configuration copies
 * its dates and per-instance values onto the models already built, matched by InstanceId, so
 * models must exist before a configuration is applied. Saving and starting both turn
 * ModelConfigurations back into DTOs, and most API calls first pass through
 * HandleManualApiUpdateRequest, stopping when it returns false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Messages;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Extensions;
using TorleLor.Shared;
using TorleLor.Shared.Constants;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Resources;
using TorleLor.Shared.Resources.TestData;
using TorleLor.Shared.Results;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class SimulationRequestViewModel : SimulationClientBaseViewModel
    {
        /// <summary>
        /// Fixed title supplied to the base class through the override.
        /// </summary>
        public override string ViewModelTitle => "Simulation requests";

        /// <summary>
        /// Turns a SimulationConfigurationDto into editable ModelConfiguration objects; used both
        /// when a definition's layout is loaded and when a saved configuration's values are
        /// applied.
        /// </summary>
        private readonly IModelConfigurationBuilder _ModelConfigurationBuilder;
        /// <summary>
        /// Source of definitions; UpdateDefinitionCollection copies the values of its
        /// SimulationDefinitions dictionary into Definitions.
        /// </summary>
        private readonly ISimulationResourceCacheService _ResourceCacheService;
        private readonly ILoggingManager _Logger;

        /// <summary>
        /// Set once Definitions has been rebuilt from the cache; OnNavigation then skips the
        /// rebuild on later visits, so newer definitions only appear after
        /// FetchAvailableSimulations runs.
        /// </summary>
        [ObservableProperty]
        private bool _WasUpdated;

        /// <summary>
        /// True when the last rebuild found at least one definition.
        /// </summary>
        [ObservableProperty]
        private bool _HasDefinitions;

        /// <summary>
        /// Only set to true, by UpdateAvailableModelConfigurations, after model configurations are
        /// loaded.
        /// </summary>
        [ObservableProperty]
        private bool _DefinitionIsSelected;

        /// <summary>
        /// Set true once a selected configuration's values have been applied to the models, and set
        /// false after a delete removes configurations.
        /// </summary>
        [ObservableProperty]
        private bool _ConfigurationIsSelected;

        [ObservableProperty]
        private string _StringFilter = string.Empty;

        /// <summary>
        /// Editable per-model settings for the selected definition; BuildCurrentConfiguration
        /// converts these back to DTOs for saving and starting.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<ModelConfiguration> _ModelConfigurations = new();

        [ObservableProperty]
        private ObservableCollection<SimulationInfo> _Definitions = new();

        [ObservableProperty]
        private ObservableCollection<SimulationConfigurationDto> _SimulationConfigurations = new();

        /// <summary>
        /// Changing this runs OnSelectedDefinitionChanged, which reloads models and configurations
        /// for the new definition.
        /// </summary>
        [ObservableProperty]
        private SimulationInfo? _SelectedDefinition;

        /// <summary>
        /// Changing this to a non-null value runs OnSelectedConfigurationChanged, which copies the
        /// configuration's dates and model values onto ModelConfigurations.
        /// </summary>
        [ObservableProperty]
        private SimulationConfigurationDto? _SelectedConfiguration;

        /// <summary>
        /// Starts at the DefaultConstants value and is overwritten when a selected configuration
        /// carries its own start date.
        /// </summary>
        [ObservableProperty]
        private DateTime _SimulationStartTime = DefaultConstants.Simulation.StartTime;

        [ObservableProperty]
        private DateTime _SimulationEndTime = DefaultConstants.Simulation.EndTime;

        public SimulationRequestViewModel(
            IModelConfigurationBuilder modelConfigurationBuilder,
            ISimulationResourceCacheService resourceCacheService,
            ISettingsService settingsService,
            ISimulationApiService apiService,
            ILoggingManager logger,
            IClientCommunicationService communicationService)
            : base(apiService, settingsService, communicationService)
        {
            _ModelConfigurationBuilder = modelConfigurationBuilder;
            _ResourceCacheService = resourceCacheService;
            _Logger = logger;

            throw new InvalidOperationException("This viewmodel was thought to be obsolete, but here we are");
        }

        /// <summary>
        /// Runs the base navigation handling first, then fills Definitions from the cache only on
        /// the first visit, because WasUpdated stays true afterwards.
        /// </summary>
        public override void OnNavigation(object payload)
        {
            base.OnNavigation(payload);
            if(WasUpdated)
                return;

            UpdateDefinitionCollection();
        }

        [RelayCommand]
        private async Task FetchAvailableSimulations()
        {
            // The progress notification is created first so the gate and the final outcome both
            // report through the same controller.
            ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait, fetching available simulations..");
            
            // When the gate returns false, the method stops without calling SetFinished here.
            var shouldContinue = await HandleManualApiUpdateRequest(controller);
            if (!shouldContinue)
                return;

            // Refreshes the cache from the server; Definitions is rebuilt only after a successful
            // refresh, so a failure leaves the previous list on screen.
            bool success = await _ResourceCacheService.UpdateSimulationDefinitions();
            if (!success)
            {
                controller.SetFinished(false, "Failed to fetch simulations");
                return;
            }

            UpdateDefinitionCollection();

            // The count reflects the rebuilt collection; for example, a cache holding three
            // definitions reports "found 3".
            controller.SetFinished(true, $"Updated definitions, found {Definitions.Count} simulation definitions");
        }
        /// <summary>
        /// Rebuilds Definitions from the cache dictionary's values in its enumeration order and
        /// ignores the keys; clearing first keeps a repeated call from adding duplicates.
        /// </summary>
        protected virtual void UpdateDefinitionCollection()
        {
            Definitions.Clear();
            foreach ((Guid id, SimulationInfo definition) in _ResourceCacheService.SimulationDefinitions)
            {
                Definitions.Add(definition);
            }

            WasUpdated = true;
            // An empty cache leaves HasDefinitions false while WasUpdated still becomes true.
            HasDefinitions = Definitions.Count > 0;
        }

        [RelayCommand]
        private async Task FetchAvailableConfigurations(SimulationInfo simulationInfo)
        {
            // The null guard matters because OnSelectedDefinitionChanged passes the new value with
            // a null-forgiving operator.
            if (simulationInfo == null)
                return;

            var shouldContinue = await HandleManualApiUpdateRequest();
            if (!shouldContinue)
                return;

            SimulationConfigurations.Clear();
        }

        [RelayCommand]
        private async Task SaveSelectedConfiguration()
        {
            // Requires a selected definition with a non-empty id and a selected configuration;
            // otherwise nothing happens.
            if (SelectedDefinition is null || SelectedDefinition.SimulationId == Guid.Empty || SelectedConfiguration is null)
                return;

            SimulationInfo? selectedSimulationType = SelectedDefinition;
            Guid simID = selectedSimulationType.SimulationId;
            DateTime startDate = SimulationStartTime;
            DateTime endDate = SimulationEndTime;

            // Snapshot of the current editor values, including edits that have not been saved yet.
            List<ModelConfigurationDto> configurations = BuildCurrentConfiguration();

            SimulationConfigurationDto selectedConfig = SelectedConfiguration;

            string configIdentifier;

            // A configuration without an identifier asks the user for one; any dialog result other
            // than T0, such as a cancel, aborts without saving.
            if (string.IsNullOrWhiteSpace(selectedConfig.Identifier))
            {
                InputDialogResult dialogResult =
                    await Dialogs.SendUserInputRequest("Please input an identifier for the current configuration.",
                        "Input config identifier", "New config 1");

                if (!dialogResult.IsT0)
                    return;

                configIdentifier = dialogResult.AsT0;
            }
            else
            {
                configIdentifier = selectedConfig.Identifier;
            }

            // The saved DTO keeps the same configuration id and default flag as the current
            // selection.
            Guid configID = selectedConfig.SimulationConfigID;
            bool isDefault = selectedConfig.IsDefault;
            SimulationConfigurationDto config = new(simID, configID, configIdentifier, configurations, null, startDate, endDate, isDefault);

            // Replaces any local entry with the same simulation id and identifier before the
            // upload; SaveConfiguration then finds the DTO already in the list and does not add it
            // a second time.
            ReplaceExistingConfigLocally(config);
            await SaveConfiguration(config);
        }

        [RelayCommand]
        private async Task SaveNewConfiguration()
        {
            // Unlike SaveSelectedConfiguration, only a selected definition is required; its id is
            // not checked against Guid.Empty.
            SimulationInfo? selectedSimulationType = SelectedDefinition;
            if (selectedSimulationType is null)
                return;

            Guid simID = selectedSimulationType.SimulationId;
            DateTime startDate = SimulationStartTime;
            DateTime endDate = SimulationEndTime;

            List<ModelConfigurationDto> configurations = BuildCurrentConfiguration();

            InputDialogResult dialogResult =
                await Dialogs.SendUserInputRequest("Please input an identifier for the current configuration.",
                    "Input config identifier", "New config 1");

            if (!dialogResult.IsT0)
            {
                await Dialogs.SendToast("Cancelled saving new configuration");
                return;
            }

            string configIdentifier = dialogResult.AsT0;
            // A fresh id is generated even when overwriting a configuration of the same name, and
            // the new configuration is never marked default.
            Guid configID = Guid.NewGuid();
            SimulationConfigurationDto config = new(simID, configID, configIdentifier, configurations, null, startDate, endDate, false);

            // Duplicates are detected by simulation id plus an exact, case-sensitive identifier,
            // so "Config A" and "config a" count as different.
            if (CheckIfConfigExists(simID, configIdentifier))
            {
                YesNoCancelMessageResults confirmResult = await Dialogs.SendYesNoCancelRequest("Overwrite existing configuration",
                    "A configuration with the name you input already exists.\n\nDo you wish to overwrite the existing configuration?", "!");

                // No and Cancel both abort the save.
                if (confirmResult.Result != YesNoCancelDialogResult.Yes)
                    return;

                // On overwrite the local entry is replaced in place; otherwise SaveConfiguration
                // appends the new configuration after a successful upload.
                ReplaceExistingConfigLocally(config);
            }

            await SaveConfiguration(config);
        }

        /// <summary>
        /// Selects the configuration whose identifier is exactly "Default"; if there is none, the
        /// current selection is left unchanged.
        /// </summary>
        private async Task SetDefaultConfiguration()
        {
            // Each configuration needs a non-null Identifier here, because Equals is called on it.
            SimulationConfigurationDto? defaultConfig = SimulationConfigurations.FirstOrDefault(x => x.Identifier.Equals("Default"));
            if(defaultConfig is null)
                return;

            SelectedConfiguration = defaultConfig;
            await Task.CompletedTask;
        }

        [RelayCommand]
        private async Task CreateSimulation()
        {
            await SwitchViewAsync<RemoteDefinitionsViewModel>(new CreateSimulationOnSwitch());
        }

        [RelayCommand]
        private async Task DeleteSelectedConfiguration()
        {
            if (SelectedConfiguration is null)
                return;

            SimulationConfigurationDto selectedConfig = SelectedConfiguration;
            // Default configurations are protected from deletion on the client: the user is told,
            // and no request is sent.
            if (selectedConfig.IsDefault)
            {
                await ShowInformationAsync("Cannot delete default configuration.");
                return;
            }

            // The id and identifier are captured before the dialogs, so the messages and the API
            // call refer to the configuration that was selected when the command started.
            Guid configID = selectedConfig.SimulationConfigID;
            string configIdentifier = selectedConfig.Identifier;

            YesNoCancelMessageResults confirmResult =
                await Dialogs.SendYesNoCancelRequest("Delete selected configuration",
                    $"You are about to delete the selected configuration: {configIdentifier}\nAre you sure?", "?");

            if (confirmResult.Result != YesNoCancelDialogResult.Yes)
                return;

            ProgressNotificationController controller =
                await ShowIndeterminedProgressAsync(
                    $"Please wait, deleting configuration with identifier: {configIdentifier}..");

            var shouldContinue = await HandleManualApiUpdateRequest(controller);
            if (!shouldContinue)
                return;

            // There are three outcomes: T0 removes the item locally and clears
            // ConfigurationIsSelected, while T1 and any other result only report through the
            // controller and leave the list unchanged.
            var result = await ApiService.DefinitionConfigs.DeleteConfiguration(configID);
            if (result.TryPickT0(out _, out var failed))
            {
                SimulationConfigurations.Remove(selectedConfig);

                ConfigurationIsSelected = false;

                controller.SetFinished(true, $"Deleted configuration with identifier: {configIdentifier}");
            }
            else if (result.IsT1)
                controller.SetFinished(true, $"Could not delete configuration with identifier: {configIdentifier}");
            else
                controller.SetFinished(false, $"Failed to delete configuration with identifier: {configIdentifier}");

        }

        [RelayCommand]
        private async Task DeleteAllConfigurations()
        {
            // Only a Yes answer goes on to the server request.
            YesNoCancelMessageResults confirmResult =
                await Dialogs.SendYesNoCancelRequest("Delete all configurations",
                    $"You are about to delete all configurations.\nAre you sure?", "?");

            if (confirmResult.Result != YesNoCancelDialogResult.Yes)
                return;

            ProgressNotificationController controller =
                await ShowIndeterminedProgressAsync($"Please wait, deleting configurations..");

            var shouldContinue = await HandleManualApiUpdateRequest(controller);
            if (!shouldContinue)
                return;

            var result = await ApiService.DefinitionConfigs.DeleteAllConfigurations();
            if (result.TryPickT0(out _, out var failed))
            {
                // The local list is emptied only after the server returns T0.
                SimulationConfigurations.Clear();
                ConfigurationIsSelected = false;

                controller.SetFinished(true, $"Deleted all configurations.");
            }
            else if (result.IsT1)
                controller.SetFinished(true, $"Could not delete all configurations.");
            else
                controller.SetFinished(false, $"Failed to delete all configurations.");

        }

        [RelayCommand]
        private async Task SetConfigurationParameter(SimulationInfo simulationInfo)
        {
            if (simulationInfo == null)
                return;

            // This gate runs without a progress controller, unlike the delete and save paths.
            var shouldContinue = await HandleManualApiUpdateRequest();
            if (!shouldContinue)
                return;

            // Models are cleared before the request, so a failed or empty response leaves no
            // models from the previous definition.
            ModelConfigurations.Clear();

            var result = await ApiService.Resources.GetConfigurationForSimulation(simulationInfo.SimulationId.ToString());
            if (!result.TryPickT0(out var configurationResult, out var failed))
            {
                if(!result.IsT2) // If not implies noContent
                    await ShowErrorAsync("Failed to fetch configuration");

                return;
            }

            // Passes false because the collection was already cleared above; the builder's models
            // are appended to the empty list.
            UpdateAvailableModelConfigurations(configurationResult.Value, false);
        }

        [RelayCommand]
        private async Task SendSimulationStartRequest()
        {
            SimulationInfo? selectedSimulationType = SelectedDefinition;
            if (selectedSimulationType is null)
                return;

            SimulationConfigurationDto? selectedSimulationConfiguration = SelectedConfiguration;
            if (selectedSimulationConfiguration is null)
                return;

            Guid selectedSimulation = selectedSimulationType.SimulationId;
            // Model values come from the editor rather than from the saved configuration, so
            // unsaved edits are included in the run.
            List<ModelConfigurationDto> configurations = BuildCurrentConfiguration();

            Guid configID = selectedSimulationConfiguration.SimulationConfigID;
            // Only the selected configuration's id is carried over; the identifier is empty and
            // the dates are null because the start and end times travel in SimulationArgumentsDto.
            SimulationConfigurationDto config = new(selectedSimulation, configID, "", configurations, null, null, null, false);

            SimulationArgumentsDto simulationArguments = new(SimulationStartTime, SimulationEndTime, config);

            var response = await ApiService.Controls.StartSimulation(selectedSimulation, simulationArguments);
            // T1 carries the error, which is logged and shown; the view switches to
            // SimulationStatusViewModel only when no error came back.
            if (response.TryPickT1(out var error, out _))
            {
                _Logger.LogError(error);
                await ShowErrorAsync("Failed to start simulation", error);
                return;
            }

            await SwitchViewAsync<SimulationStatusViewModel>(new SimulationStatusParameter(true), false);
        }

        /// <summary>
        /// Maps each model configuration to a DTO in collection order; an empty ModelConfigurations
        /// yields an empty list.
        /// </summary>
        private List<ModelConfigurationDto> BuildCurrentConfiguration()
        {
            List<ModelConfigurationDto> configurations = new();
            foreach (var modelConfiguration in ModelConfigurations)
            {
                var dto = ModelConfigurationMapper.ToDto(modelConfiguration);
                configurations.Add(dto);
            }

            return configurations;
        }

        [RelayCommand]
        private void SetDebugDefinition()
        {
            // Loads a fixed test configuration, and passing true clears the existing models first.
            SimulationConfigurationDto debugConfig = AllDataTypesSimulationConfiguration.Configuration;

            UpdateAvailableModelConfigurations(debugConfig, true);
        }

        [RelayCommand]
        private async Task CopyCurrentModelConfigToOtherConfigs(ModelConfiguration config)
        {
            if (config is null)
                return;

            // Candidates share the source's SimulationModelId, so two models with null Info also
            // match each other, and the source itself is excluded; keying by InstanceId means
            // duplicate instance ids would make ToDictionary throw.
            var choicesDictionary = ModelConfigurations
                .Where(x => x.Info?.SimulationModelId == config.Info?.SimulationModelId)
                .Where(x => x != config)
                .ToDictionary(x => x.InstanceId, x => x);

            // With no other model of the same kind, no dialog is shown.
            if (choicesDictionary.Count == 0)
                return;

            var choices = choicesDictionary.Keys.ToList();
            // The user picks from instance ids; a non-T0 result ends the command without changes.
            var result = await Dialogs.SendValueSelectionRequest(choices, null, true, "Where do you want to apply the current configuration?", "Select configurations to apply to");

            if (!result.TryPickT0(out var selectionResult, out _))
            {
                return;
            }

            // The chosen ids are mapped back to model objects through the dictionary.
            var selectedChoices = selectionResult.Select(x => choicesDictionary[x]).ToList();
            Trace.TraceInformation($"Applying configuration for model {config.InstanceId} to {string.Join(", ", selectedChoices.Select(x => x.InstanceId))}");

            var controller = await ShowIndeterminedProgressAsync("Applying configuration..");

            foreach (var choice in selectedChoices)
            {
                // Each chosen model gets Apply called with the source model; the message counts
                // the targets, so picking two models reports "Applied configuration to 2 other
                // models".
                choice.Apply(config);
            }

            controller.SetFinished(true, $"Applied configuration to {selectedChoices.Count} other models");
        }

        // Utility functions
        private async Task SaveConfiguration(SimulationConfigurationDto config)
        {
            // Shared by both save commands: it gates the request, upserts the configuration, then
            // syncs the local list and selection.
            ProgressNotificationController controller =
                await ShowIndeterminedProgressAsync("Please wait, saving configuration..");

            var shouldContinue = await HandleManualApiUpdateRequest(controller);
            if (!shouldContinue)
                return;

            var uploadResult =
                await ApiService.DefinitionConfigs.UpsertDefinitionConfiguration(config);

            // On failure the progress notification is hidden and an error is shown, with the
            // server's message included only when ErrorData has non-blank text.
            if (!uploadResult.TryPickT0(out _, out var failedResult))
            {
                string configIdentifier = config.Identifier;
                controller.StartHidingNotification();
                ErrorData? errorValue = failedResult.Value;
                if(errorValue is null || string.IsNullOrWhiteSpace(errorValue.Message))
                    await ShowErrorAsync($"Error when saving configuration '{configIdentifier}'");
                else
                    await ShowErrorAsync($"Error when saving configuration '{configIdentifier}'\n\n{failedResult.Value.Message}");
                return;
            }

            controller.SetFinished(true, "Finished saving configuration");

            // Contains uses the DTO's Equals; a configuration already placed by
            // ReplaceExistingConfigLocally stops here, so it is neither added again nor
            // reselected.
            if (SimulationConfigurations.Contains(config))
                return;

            SimulationConfigurations.Add(config);

            if (SelectedConfiguration is not null && SelectedConfiguration.Equals(config))
                return;

            // A new selection runs OnSelectedConfigurationChanged, which applies the saved dates
            // and values to the models.
            SelectedConfiguration = config;
        }

        /// <summary>
        /// Uses the same match rule as ReplaceExistingConfigLocally: simulation id plus exact
        /// identifier.
        /// </summary>
        private bool CheckIfConfigExists(Guid simId, string identifier)
        {
            SimulationConfigurationDto? config =
                SimulationConfigurations.FirstOrDefault(x => x.SimulationID == simId && x.Identifier == identifier);

            return config is not null;
        }

        /// <summary>
        /// Order matters: models are built from the definition's layout before a default
        /// configuration is selected, because applying a configuration looks up existing models by
        /// InstanceId; a null value is passed on, and both commands return early for it.
        /// </summary>
        async partial void OnSelectedDefinitionChanged(SimulationInfo? value)
        {
            await FetchAvailableConfigurations(value!);
            await SetConfigurationParameter(value!);
            await SetDefaultConfiguration();
        }

        partial void OnSelectedConfigurationChanged(SimulationConfigurationDto? value)
        {
            // Null arrives when the selection is cleared, and nothing is applied then.
            if(value is null)
                return;

            UpdateValuesForAvailableModelConfigurations(value);
        }

        /// <summary>
        /// Scans every entry without stopping; each entry matching on simulation id and identifier
        /// is replaced by config, which also becomes the selection, and with no match nothing
        /// changes.
        /// </summary>
        private void ReplaceExistingConfigLocally(SimulationConfigurationDto config)
        {
            for (int i = 0; i < SimulationConfigurations.Count; i++)
            {
                SimulationConfigurationDto? curConfig = SimulationConfigurations[i];
                Guid simId = curConfig!.SimulationID;
                string identifier = curConfig.Identifier;

                if (config.SimulationID != simId || config.Identifier != identifier)
                    continue;

                SimulationConfigurations[i] = config;
                SelectedConfiguration = config;
            }
        }

        /// <summary>
        /// Appends the builder's output; with clearCollection true, the default, previous models
        /// are removed first.
        /// </summary>
        private void UpdateAvailableModelConfigurations(SimulationConfigurationDto dto, bool clearCollection = true)
        {
            if(clearCollection)
                ModelConfigurations.Clear();

            List<ModelConfiguration> models = _ModelConfigurationBuilder.CreateModelConfigurations(dto);
            
            foreach (ModelConfiguration model in models)
            {
                ModelConfigurations.Add(model);
            }

            // Marks a definition as loaded even when the builder returns no models.
            DefinitionIsSelected = true;
        }

        /// <summary>
        /// Copies the dates only when they are present, then applies values model by model, matched
        /// on InstanceId.
        /// </summary>
        private void UpdateValuesForAvailableModelConfigurations(SimulationConfigurationDto dto)
        {
            if(dto.StartDate.HasValue) SimulationStartTime = dto.StartDate.Value;
            if(dto.EndDate.HasValue) SimulationEndTime = dto.EndDate.Value;

            var models = _ModelConfigurationBuilder.CreateModelConfigurations(dto);
            
            foreach (var configuration in models)
            {
                var existing = ModelConfigurations.FirstOrDefault(x => x.InstanceId.Equals(configuration.InstanceId));
                // Stops at the first built model with no matching instance, leaving earlier models
                // applied and ConfigurationIsSelected unchanged.
                if(existing is null)
                    return;

                existing.Apply(configuration);
            }

            ConfigurationIsSelected = true;
        }
    }
}
