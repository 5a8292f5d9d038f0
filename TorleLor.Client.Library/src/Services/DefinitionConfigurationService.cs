/*
 * Manages a simulation definition's configurations on the client. It fetches, copies, saves and
 * deletes them and switches the active one, reporting every failure as a user notification and
 * returning false, null or an empty list instead of throwing. Reads go through GetConfigurations
 * and GetConfiguration, which turn no-content and error results into a warning or an error. Both
 * copy paths end in CreateCopyConfiguration: it asks for a new identifier, rejects duplicates and
 * upserts a new configuration through SaveConfiguration. The user state service is shared and
 * supplies the selected simulation, configuration and configuration manager; deleting all
 * configurations resets it and then selects a default again.
 */
namespace TorleLor.Client.Library.Services;

using Interfaces.Services;
using Mapper;
using Models;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using System.Diagnostics;
using Contracts;
using Contracts.Clients.Api;
using Shared.DTO;
using Shared.Results;

public class DefinitionConfigurationService : IDefinitionConfigurationService
{
    public DefinitionConfigurationService(
           IUserStateService userState,
           IModelConfigurationStorageService modelConfigurationStorageService,
           ISimulationResourceCacheService resourceCacheService,
           ISimulationApiService apiService,
           ICommunicationService communicationService,
           ILoggingManager loggingManager)
    {
        UserState = userState;
        ModelConfigurationStorageService = modelConfigurationStorageService;
        ResourceCacheService = resourceCacheService;
        ApiService = apiService;
        LoggingManager = loggingManager;
        // Notifications and Dialogs are read from the communication service once, here, and every
        // later call uses these instances.
        Notifications = communicationService.Notifications;
        Dialogs = communicationService.Dialogs;
    }

    public IUserStateService UserState { get; }
    public IModelConfigurationStorageService ModelConfigurationStorageService { get; }
    public ISimulationResourceCacheService ResourceCacheService { get; }
    public ISimulationApiService ApiService { get; }
    public ILoggingManager LoggingManager { get; }
    public INotificationManagerService Notifications { get; }
    public IBasicDialogService Dialogs { get; }


    /// <summary>
    /// Never returns null. An empty list means either that the API reported no content or that the
    /// fetch failed, and both cases have already been shown to the user.
    /// </summary>
    public async Task<List<SimulationConfigurationDto>> GetConfigurations(Guid simulationId)
    {
        List<SimulationConfigurationDto> configs = new();

        DefinitionConfigsApiResult result = await ApiService.DefinitionConfigs.GetConfigsForDefinition(simulationId);
        // Switch runs exactly one branch; only the success branch fills the list.
        result.Switch(
            success => configs.AddRange(success.Value), 
            noContent => ShowWarning("Found no configurations for simulation"),
            error => ShowError("Error while fetching simulation configurations", error));

        return configs;
    }

    public async Task<SimulationConfigurationDto?> GetConfiguration(Guid simulationId, Guid configId)
    {
        SingleDefinitionConfigApiResult result = await ApiService.DefinitionConfigs.GetConfigForDefinition(simulationId, configId);

        // The success branch is empty because the value is taken below with TryPickT0; this Switch
        // only reports the no-content and error outcomes.
        result.Switch(
            success => { },
            noContent => ShowWarning("Configuration for simulation not found"),
            error => ShowError("Error while fetching simulation configurations", error)
        );

        // TryPickT0 holds only for the success case, so both no-content and error give null here.
        if (!result.TryPickT0(out var success, out var _))
            return null;

        return success.Value;
    }

    public async Task<bool> DoesConfigurationWithIdentifierExist(Guid simulationId, string identifier)
    {
        List<SimulationConfigurationDto> configs = await GetConfigurations(simulationId);

        // Fetches the whole list on every call and compares ignoring case and culture, so "Base"
        // and "base" count as the same identifier.
        return configs.Any(x => x.Identifier.Equals(identifier, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// Copies one configuration under a new identifier chosen by the user; returns false after a
    /// warning when the definition or configuration cannot be found.
    /// </summary>
    public async Task<bool> CopyConfiguration(Guid definitionId, Guid configurationId)
    {
        var userState = UserState;

        Guid userStateDefinitionId = userState.SelectedSimulationId;
        Guid userStateConfigurationId = userState.ConfigurationId;

        // When the requested pair is the user's current selection, the copy is built from the
        // in-memory user state, so edits not yet saved go into the copy; any other configuration
        // is loaded from the API.
        if (userStateDefinitionId == definitionId && userStateConfigurationId == configurationId)
        {
            return await SaveUserStateConfigurationAsNewConfiguration();
        }

        // The definition must already be in the resource cache, because its SimulationInfo is
        // needed to build the configuration manager below.
        if (!ResourceCacheService.SimulationDefinitions.TryGetValue(definitionId, out SimulationInfo? foundDefinition))
        {
            ShowWarning($"Did not find definition with id '{definitionId}'");
            return false;
        }

        var configToCopy = await GetConfiguration(definitionId, configurationId);
        if (configToCopy is null)
        {
            ShowWarning("Did not find configuration to copy from.");
            return false;
        }

        // The manager is built from the cached definition and the stored configuration, and
        // supplies the model configurations, coordinate and times that CreateCopyConfiguration
        // reads.
        var configurationManger = ModelConfigurationStorageService.GetConfigurationManagerWithoutCaching(foundDefinition, configToCopy);

        return await CreateCopyConfiguration(definitionId, configToCopy.Identifier, configurationManger);
    }

    /// <summary>
    /// Returns true when the caller may go on: nothing selected, no manager, no unsaved changes, or
    /// the user answered No. Cancel gives false, and Yes gives the save result, so a failed save
    /// also stops the caller.
    /// </summary>
    public async Task<bool> MakeSureConfigIsSaved()
    {
        var userState = UserState;
        if (!userState.IsConfigurationSelected)
            return true;

        var configurationManager = userState.ConfigurationStorage;

        if (configurationManager == null)
            return true;

        bool hasUnsavedChanges = configurationManager.HasUnsavedChanges();

        if (!hasUnsavedChanges)
            return true;

        var dialogResult = await Dialogs.SendYesNoCancelRequest(
            "Unsaved changes",
            "It looks like the currently selected configuration has unsaved changes. Do you want to save before continuing?",
            "unsaved_changes");

        var dialogButton = dialogResult.Result;
        if (dialogButton == YesNoCancelDialogResult.No)
            return true;

        if (dialogButton == YesNoCancelDialogResult.Cancel)
            return false;

        return await SaveUserStateConfiguration();
    }

    public async Task<bool> SaveUserStateConfigurationAsNewConfiguration()
    {
        var userState = UserState;
        var definitionId = userState.SelectedSimulationId;
        var configIdentifier = userState.ConfigurationIdentifier;

        // Returns false without any notification when no configuration is selected or the user
        // state holds no manager.
        if (!userState.IsConfigurationSelected)
            return false;

        var configurationManager = userState.ConfigurationStorage;

        if (configurationManager == null)
            return false;

        return await CreateCopyConfiguration(definitionId, configIdentifier, configurationManager);
    }

    /// <summary>
    /// Steps run in order: prompt, empty check, duplicate check, build, save. Each failing step
    /// returns false before the API is called. The prompt's default is the current identifier plus
    /// " - Copy"; for example, "Base" is offered as "Base - Copy".
    /// </summary>
    private async Task<bool> CreateCopyConfiguration(Guid definitionId, string currentIdentifier, IDefinitionConfigurationManager configurationManager)
    {
        var dialogResult = await Dialogs.SendUserInputRequest(
            "Please input an identifier for the current configuration.",
            "Input config identifier",
            currentIdentifier + " - Copy");

        // Any dialog outcome other than the first case, such as a cancelled input, ends the copy
        // silently with false.
        if (!dialogResult.TryPickT0(out var updatedIdentifier, out var _))
            return false;

        if (string.IsNullOrWhiteSpace(updatedIdentifier))
        {
            ShowWarning("A configuration identifier cannot be empty");
            return false;
        }

        // Checks against the configurations freshly fetched from the API, case-insensitively, so
        // "base - copy" clashes with an existing "Base - Copy".
        if (await DoesConfigurationWithIdentifierExist(definitionId, updatedIdentifier))
        {
            ShowWarning("A configuration with that name already exists");
            return false;
        }

        List<ModelConfigurationDto>? modelConfigurations = configurationManager.BuildModelConfigurations();

        if (modelConfigurations == null)
        {
            ShowWarning("Failed to build configuration");
            return false;
        }

        // Guid.NewGuid gives the copy a configuration id of its own, distinct from the source's
        // id.
        SimulationConfigurationDto updatedConfig = new SimulationConfigurationDto(
            definitionId,
            Guid.NewGuid(),
            updatedIdentifier,
            modelConfigurations!,
            GeoCoordinateMapper.ToCopyDto(configurationManager.GeoCoordinate),
            configurationManager.SimulationStartTime,
            configurationManager.SimulationEndTime,
            false);

        return await SaveConfiguration(updatedConfig);
    }

    /// <summary>
    /// Saves the user's selected configuration in place; returns false with no message when nothing
    /// is selected.
    /// </summary>
    public async Task<bool> SaveUserStateConfiguration()
    {
        var userState = UserState;
        if (!userState.IsConfigurationSelected)
            return false;

        var config = userState.BuildDefinitionConfiguration();
        if (config == null)
        {
            ShowWarning("Failed to build configuration");
            return false;
        }

        bool saved = await SaveConfiguration(config);
        // RevertUnsavedChanges is called only after a successful save; after a failed save the
        // manager is left as it was, so MakeSureConfigIsSaved still sees the unsaved changes.
        if (saved)
        {
            userState.ConfigurationStorage?.RevertUnsavedChanges();
        }

        return saved;
    }

    private async Task<bool> SaveConfiguration(SimulationConfigurationDto config)
    {
        var configIdentifier = config.Identifier;

        // A single upsert call serves both new copies and saves of existing configurations. Only
        // the success case of the result counts, and the error is shown together with the
        // configuration's identifier.
        RequestApiResult result = await ApiService.DefinitionConfigs.UpsertDefinitionConfiguration(config);

        if(!result.TryPickT0(out var _, out var error))
        {
            ShowError($"Error when saving configuration '{configIdentifier}'", error);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Refuses to delete the selected configuration, and looks the id up in a freshly fetched list,
    /// so an id that no longer exists gives a warning instead of an API call.
    /// </summary>
    public async Task<bool> DeleteConfiguration(Guid definitionId, Guid configId, bool askForConfirmation = true)
    {
        var userState = UserState;

        if (userState.IsConfigurationSelected && userState.ConfigurationId == configId)
        {
            ShowWarning("Cannot delete configuraton, because it is currently selected");
            return false;
        }

        List<SimulationConfigurationDto> configs = await GetConfigurations(definitionId);
        SimulationConfigurationDto? foundConfiguration = configs.FirstOrDefault(x => x.SimulationConfigID == configId);

        if (foundConfiguration == null)
        {
            ShowWarning("Cannot delete configuraton, because it does not exist (anymore?)");
            return false;
        }

        if (askForConfirmation)
        {
            YesNoCancelMessageResults confirmResult = await Dialogs.SendYesNoCancelRequest(
                "Delete selected configuration",
                $"You are about to delete the selected configuration: {foundConfiguration.Identifier}\nAre you sure?",
                "?");

            // Only an explicit Yes goes on; No and Cancel both abort with false.
            if (!confirmResult.Result.Equals(YesNoCancelDialogResult.Yes))
                return false;
        }

        RequestApiResult result = await ApiService.DefinitionConfigs.DeleteConfiguration(definitionId, configId);
        result.Switch(
            success => ShowSuccess("Configuration was deleted"),
            error => ShowError("Failed to delete configuration", error)
        );

        // IsT0 is the success case, matching the branch that showed the success notification.
        return result.IsT0;
    }

    public async Task<bool> DeleteAllConfigurations(Guid definitionId, bool askForConfirmation = true)
    {
        if (askForConfirmation)
        {
            YesNoCancelMessageResults confirmResult = await Dialogs.SendYesNoCancelRequest(
                "Delete all configurations",
                $"You are about to delete all configurations:\nAre you sure?",
                "?");

            if (!confirmResult.Result.Equals(YesNoCancelDialogResult.Yes))
                return false;
        }

        // The active configuration is reset before the API call and is not restored when the
        // delete fails.
        UserState.ResetActiveConfiguration();

        RequestApiResult result = await ApiService.DefinitionConfigs.DeleteAllConfigurationsForID(definitionId);
        result.Switch(
            success => ShowSuccess("Configurations were deleted"),
            error => ShowError("Failed to delete configurations", error)
        );

        if (!result.IsT0)
            return false;

        // The overall result is the result of switching to a default configuration, which is false
        // when the fetched list is empty.
        return await SwitchToDefaultConfiguration();
    }

    /// <summary>
    /// Choice order: the first configuration flagged IsDefault, otherwise the first in the list,
    /// otherwise false with a logged error. Without a selected simulation it returns false before
    /// any fetch.
    /// </summary>
    public async Task<bool> SwitchToDefaultConfiguration()
    {
        var currentSimulationId = UserState.SelectedSimulationId;
        var currentSimulation = UserState.SelectedSimulation;

        if (currentSimulation == null)
            return false;

        List<SimulationConfigurationDto> configs = await GetConfigurations(currentSimulationId);

        var defaultConfiguration = configs.FirstOrDefault(x => x.IsDefault);
        if (defaultConfiguration != null)
        {
            UserState.SelectActiveConfigurationForSimulation(currentSimulation, defaultConfiguration);
            return true;
        }

        var firstConfiguration = configs.FirstOrDefault();
        if (firstConfiguration != null)
        {
            UserState.SelectActiveConfigurationForSimulation(currentSimulation, firstConfiguration);
            return true;
        }

        LoggingManager.LogError($"Failed to load default configuration for simulation definition with id '{currentSimulationId}'");
        return false;
    }

    protected void ShowSuccess(string message)
    {
        Notifications.ShowSuccess("", message, TextNotificationArgs.Headerless);
    }

    /// <summary>
    /// Shows the error with the header "Error", which is hidden because showHeader is false.
    /// </summary>
    protected void ShowError(string message, OneOf.Types.Error<ErrorData> error)
    {
        ShowError("Error", message, error, false);
    }

    /// <summary>
    /// The notification details carry the exception when the ErrorData has one, otherwise only its
    /// message text. HideAutomatically is false, so the error stays until the user dismisses it.
    /// </summary>
    private void ShowError(string header, string message, OneOf.Types.Error<ErrorData> error, bool showHeader = true)
    {
        var errorData = error.Value;

        NotificationDetails notificationDetails =
            errorData.Exception is not null
            ? new ExceptionNotificationDetails(errorData.Message, errorData.Exception)
            : new TextNotificationDetails(errorData.Message);

        TextNotificationArgs textNotificationArgs = new TextNotificationArgs()
        {
            Details = notificationDetails,
            ShowHeader = showHeader,
            HideAutomatically = false
        };

        Notifications.ShowError(header, message, textNotificationArgs);
    }

    /// <summary>
    /// When no args are passed, warnings are headerless and do not hide automatically.
    /// </summary>
    private void ShowWarning(string message, TextNotificationArgs? args = null)
    {
        args ??= WarningArgs();
        Notifications.ShowWarning("", message, args);
    }

    private static TextNotificationArgs WarningArgs()
    {
        TextNotificationArgs args = TextNotificationArgs.Headerless;
        args.HideAutomatically = false;
        return args;
    }
}
