/*
 * Shows the saved configurations (templates) of one simulation model and lets the user rename,
 * save, copy and delete them through the API service. Setting SelectedModel, directly or through
 * OnNavigation, triggers UpdateModelConfigurations. That method refreshes the resource cache,
 * turns the cached DTOs into ModelConfiguration objects with the builder, refills
 * ConfigurationTemplates and can preselect the first entry. Each save goes through
 * SaveModelTemplate, which upserts, reloads the list and reselects the saved template by id. The
 * shared _UpdateGeneration counter lets a newer refresh cancel the effect of an older one that is
 * still awaiting.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using SiMon_Common.Enums;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;

using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels;

public partial class ModelConfigurationsViewModel : SimulationClientBaseViewModel
{
    /// <summary>
    /// Holds SimulationModelTemplates keyed by model id. UpdateModelTemplates fills it and
    /// UpdateSelectableModelTemplates reads it.
    /// </summary>
    private readonly ISimulationResourceCacheService _ResourceCacheService;
    /// <summary>
    /// Builds ModelConfiguration objects both from cached template DTOs and from a model's raw
    /// configuration properties; a null result is filtered out or passed on as null.
    /// </summary>
    private readonly IModelConfigurationBuilder _ModelConfigurationBuilder;
    /// <summary>
    /// Each refresh increments this and keeps its own copy; after every await the copy is compared
    /// again. Example: refresh A takes 1, the user picks another model and refresh B takes 2 before
    /// A's fetch returns; A sees 1 != 2 and stops, so it never adds stale templates to the
    /// collection B cleared.
    /// </summary>
    private int _UpdateGeneration;

    public ModelConfigurationsViewModel(ISimulationResourceCacheService resourceCacheService, IModelConfigurationBuilder modelConfigurationBuilder, ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) :
        base(apiService, settingsService, communicationService)
    {
        _ResourceCacheService = resourceCacheService;
        _ModelConfigurationBuilder = modelConfigurationBuilder;
    }

    #region Properties
    /// <summary>
    /// Selected model to show configurations for
    /// </summary>
    [ObservableProperty]
    private SimulationModelInfo? _SelectedModel;

    /// <summary>
    /// Configurations for the selected model
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<ModelConfiguration> _ConfigurationTemplates = [];

    /// <summary>
    /// Currently selected configuration for the selected model
    /// </summary>
    [ObservableProperty]
    private ModelConfiguration? _SelectedModelTemplate;

    public override string ViewModelTitle => "Model configuration";
    #endregion

    #region Event and Change-Handlers
    /// <summary>
    /// Called only when a refresh ran to the end without being superseded, so overrides see the
    /// fully rebuilt ConfigurationTemplates.
    /// </summary>
    protected virtual void OnCollectionUpdated()
    {
        // Does nothing in this base implementation.
    }

    /// <inheritdoc />
    public override void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);
        // Other payload types leave the selection alone. The generated setter only raises
        // OnSelectedModelChanged when the value differs, so navigating to the same model again
        // does not reload.
        if (payload is not SimulationModelInfo model) return;
        SelectedModel = model;
    }

    /// <summary>
    /// Reloads with preselection so the first template of the new model is selected. The setter
    /// does not await this handler, so the refresh continues after the assignment returns.
    /// </summary>
    async partial void OnSelectedModelChanged(SimulationModelInfo? value)
    {
        await UpdateModelConfigurations(true);
    }

    /// <summary>
    /// Updates the view for a manual refresh
    /// </summary>
    [RelayCommand]
    private async Task UpdateConfigsForModel()
    {
        // Passes false so a manual refresh does not move SelectedModelTemplate back to the first
        // entry.
        await UpdateModelConfigurations(false);
    }

    /// <summary>
    /// Renames the current model configuration
    /// </summary>
    [RelayCommand]
    private async Task RenameCurrentModelTemplate()
    {
        ModelConfiguration? selectedConfig = SelectedModelTemplate;
        if (selectedConfig is null) return;
        if (!selectedConfig.IsModifiable)
        {
            await ShowWarningAsync("The current model template cannot be modified");
            return;
        }

        // The string case holds the trimmed, accepted name; any other case means the user
        // cancelled or entered an empty name.
        InputDialogResult configNameResult = await HandleConfigNaming(selectedConfig.DisplayName);
        if (!configNameResult.TryPickT0(out string? configName, out _)) return;

        // The name is changed on the selected object itself before mapping, so the DTO carries the
        // new name.
        selectedConfig.DisplayName = configName;
        ModelConfigurationDto modelConfigDto = ModelConfigurationMapper.ToDto(selectedConfig, null);

        // Progress is shown only after naming succeeded, so cancelling the dialog never leaves an
        // open progress notification; SaveModelTemplate finishes it.
        ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait: saving current model template..");
        await SaveModelTemplate(modelConfigDto, controller);
    }

    /// <summary>
    /// Saves the current model configuration
    /// </summary>
    [RelayCommand]
    private async Task SaveCurrentModelTemplate()
    {
        ModelConfiguration? selectedConfig = SelectedModelTemplate;
        if (selectedConfig is null) return;
        if (!selectedConfig.IsModifiable)
        {
            await ShowWarningAsync("The current model template cannot be modified");
            return;
        }

        ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait: saving current model template..");
        ModelConfigurationDto modelConfigDto = ModelConfigurationMapper.ToDto(selectedConfig);
        await SaveModelTemplate(modelConfigDto, controller);
    }

    /// <summary>
    /// Saves the current model configuration as new model configuration
    /// </summary>
    [RelayCommand]
    private async Task SaveCurrentModelTemplateAsNew()
    {
        ModelConfiguration? selectedConfig = SelectedModelTemplate;
        if (selectedConfig is null) return;

        // The suggestion appends " - Copy", e.g. "Baseline" becomes "Baseline - Copy". There is no
        // IsModifiable check, so non-modifiable templates can still be copied.
        InputDialogResult configNameResult = await HandleConfigNaming(selectedConfig.DisplayName + " - Copy");
        if (!configNameResult.TryPickT0(out var configName, out _)) return;

        ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait: saving new model template..");
        ModelConfigurationDto modelConfigBaseDto = ModelConfigurationMapper.ToDto(selectedConfig);

        // Creates a copy of modelConfigBaseDto with a new guid and the new name
        Guid modelId = modelConfigBaseDto.ModelID;
        // A fresh configuration id makes the upsert store a new entry instead of overwriting the
        // source; SaveModelTemplate later selects it by this id. Configuration and monitor
        // properties are taken over from the source DTO.
        ModelConfigurationDto modelConfigDto = new(modelId,
                                                    Guid.NewGuid(),
                                                    selectedConfig.InstanceId,
                                                    configName,
                                                    modelConfigBaseDto.ConfigurationProperties,
                                                    modelConfigBaseDto.MonitorProperties,
                                                    false);


        await SaveModelTemplate(modelConfigDto, controller);
    }

    /// <summary>
    /// Handles user input for naming the new configuration
    /// </summary>
    /// <param name="suggestion">The suggestion for the name</param>
    /// <returns>The entered name, or <see cref="Cancelled" /> if naming was cancelled</returns>
    private async Task<InputDialogResult> HandleConfigNaming(string suggestion)
    {
        InputDialogResult dialogResult = await Dialogs.SendUserInputRequest("Please enter a name for the model configuration", "Enter configuration name", suggestion);
        // Any non-string result counts as a cancel.
        if (!dialogResult.TryPickT0(out var configName, out _))
        {
            return Cancelled.Default;
        }

        // Surrounding whitespace is dropped, e.g. "  Run A " becomes "Run A", and that trimmed
        // value is what gets checked and returned.
        string? trimmedName = configName?.Trim();
        if (string.IsNullOrWhiteSpace(trimmedName))
        {
            await ShowWarningAsync("Name cannot be empty");
            return Cancelled.Default;
        }

        // Compares only against the templates currently loaded and ignores case, so "run a"
        // clashes with "Run A".
        if (ConfigurationTemplates.Any(x => x.DisplayName.Equals(trimmedName, StringComparison.InvariantCultureIgnoreCase)))
        {
            YesNoCancelMessageResults yesNoDialogResult = await Dialogs.SendYesNoCancelRequest("Name exists", "A configuration with this name already exists. Do you want to chose another name?", "config-name-already-exists");
            YesNoCancelDialogResult yesNoCancel = yesNoDialogResult.Result;
            if (yesNoCancel == YesNoCancelDialogResult.Cancel) return Cancelled.Default;
            // Choosing Yes asks again with the trimmed name as suggestion; this repeats until the
            // user picks a free name, says No or cancels. No falls through and keeps the
            // duplicate name.
            if (yesNoCancel == YesNoCancelDialogResult.Yes) return await HandleConfigNaming(trimmedName);
        }

        // Returned through the implicit string-to-result conversion as the success case.
        return trimmedName;
    }

    /// <summary>
    /// Saves the model template
    /// </summary>
    private async Task SaveModelTemplate(ModelConfigurationDto modelConfigDto, ProgressNotificationController? controller = null)
    {
        // IsT0 is the success case; on failure the list is not reloaded and the selection stays.
        RequestApiResult upsertResult = await ApiService.ModelConfigs.Upsert(modelConfigDto);
        if (!upsertResult.IsT0)
        {
            controller?.SetFinished(false, "Failed to save new model template.");
            return;
        }

        // Reloads without preselection, then selects the saved template by id; if no entry has
        // that id, the previous selection stays.
        await UpdateModelConfigurations(false);

        ModelConfiguration? foundTemplate = ConfigurationTemplates.FirstOrDefault(x => x.Id == modelConfigDto.ModelConfigID);
        if (foundTemplate is not null) SelectedModelTemplate = foundTemplate;

        controller?.SetFinished(true, "Finished saving model configuration.");
    }

    /// <summary>
    /// Delete the current model template
    /// </summary>
    [RelayCommand]
    private async Task DeleteCurrentModelTemplate()
    {
        ModelConfiguration? selectedConfig = SelectedModelTemplate;
        if (selectedConfig is null) return;
        // Deletion is blocked by IsDefault, while the save commands check IsModifiable instead.
        if (selectedConfig.IsDefault)
        {
            await ShowInformationAsync("Cannot delete default configuration.");
            return;
        }

        // Without model info the command stops silently, without a dialog.
        var modelInfo = selectedConfig.Info;
        if (modelInfo is null) return;

        Guid configId = selectedConfig.Id;
        string templateName = selectedConfig.DisplayName;
        YesNoCancelMessageResults? yesNoResult = await Dialogs.SendYesNoCancelRequest("Delete template", $"Are you sure you want to delete the template: {templateName}?", "deleteTemplateMessage");
        // A null dialog result, No or Cancel all abort; only an explicit Yes deletes.
        if (yesNoResult is null || yesNoResult.Result is not YesNoCancelDialogResult.Yes) return;

        ProgressNotificationController controller = await ShowIndeterminedProgressAsync($"Please wait: deleting model template '{templateName}'");

        // Delete model template
        RequestApiResult deleteTemplateResult = await ApiService.ModelConfigs.Delete(configId);
        if (!deleteTemplateResult.IsT0)
        {
            controller.SetFinished(false, $"Failed to delete model template '{templateName}'");
            return;
        }

        // Update view
        await UpdateModelConfigurations();
        // Runs after a refresh with the default preselection, so the first remaining template
        // replaces the deleted selection before success is reported.
        controller.SetFinished(true, $"Deleted model template '{templateName}'.");
    }

    /// <summary>
    /// Delete all template of the current model based on its id
    /// </summary>
    [RelayCommand]
    private async Task DeleteAllTemplatesForCurrentModel()
    {
        ModelConfiguration? selectedConfig = SelectedModelTemplate;
        if (selectedConfig is null) return;

        var modelInfo = selectedConfig.Info;
        if (modelInfo is null) return;

        Guid modelId = modelInfo.SimulationModelId;
        // An empty model id stops the command before any dialog or API call.
        if (modelId == Guid.Empty) return;

        string modelName = modelInfo.Name;
        YesNoCancelMessageResults? yesNoResult = await Dialogs.SendYesNoCancelRequest("Delete templates", $"Are you sure you want to delete all templates for model: {modelName}?", "deleteTemplatesMessage");
        if (yesNoResult is null || yesNoResult.Result is not YesNoCancelDialogResult.Yes) return;

        ProgressNotificationController controller = await ShowIndeterminedProgressAsync($"Please wait: deleting templates for model: '{modelName}'.");
        // If the cache holds no templates for the model afterwards, the following refresh builds a
        // default configuration, so the list is only empty when fetching that also fails.
        RequestApiResult deleteTemplatesForIDResult = await ApiService.ModelConfigs.DeleteAllModelTemplatesForModelID(modelId);
        if (!deleteTemplatesForIDResult.IsT0)
        {
            controller.SetFinished(false, $"Failed to delete all templates for model: '{modelName}'.");
            return;
        }

        // Update view
        await UpdateModelConfigurations();
        controller.SetFinished(true, $"Deleted all templates for model: '{modelName}'.");
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Updates model configs
    /// </summary>
    private async Task UpdateModelConfigurations(bool preselectTemplate = true)
    {
        // The model is read once, so a selection change during the awaits does not alter the id
        // used by this refresh.
        SimulationModelInfo? model = SelectedModel;
        if (model is null) return;
        Guid modelId = model.SimulationModelId;

        // The counter is bumped before clearing, so any older refresh still awaiting sees a
        // mismatch from here on.
        int generation = ++_UpdateGeneration;
        // Cleared right away so the view is empty while fetching; a failed fetch leaves it empty.
        ConfigurationTemplates.Clear();
        bool fetched = await FetchAvailableModelTemplates(modelId);
        if (!fetched || generation != _UpdateGeneration) return;

        await UpdateSelectableModelTemplates(modelId, preselectTemplate);
        // Checked again because building the default template can await an API call.
        if (generation != _UpdateGeneration) return;
        OnCollectionUpdated();
    }

    /// <summary>
    /// Fetches all available model configurations for the selected model
    /// </summary>
    /// <param name="modelId">Id of the model</param>
    /// <returns><see langword="true" /> if fetching was successful</returns>
    private async Task<bool> FetchAvailableModelTemplates(Guid modelId)
    {
        // A false answer from the base class stops the refresh without an error message.
        bool shouldContinue = await HandleManualApiUpdateRequest();
        if (!shouldContinue) return false;

        bool success = await _ResourceCacheService.UpdateModelTemplates(modelId);
        if (!success)
        {
            await ShowErrorAsync("Failed to fetch configurations");
        }
        return success;
    }

    /// <summary>
    /// Updates the selectable model template list with all templates for the selected model
    /// </summary>
    /// <param name="modelId">Id of the model</param>
    private async Task UpdateSelectableModelTemplates(Guid modelId, bool preselectTemplate = true)
    {
        // Same value the calling refresh just set, so a later mismatch means a newer refresh has
        // started.
        int generation = _UpdateGeneration;
        List<ModelConfiguration> configurations = [];
        // A model with no cache entry falls through to the default template path.
        if (_ResourceCacheService.SimulationModelTemplates.TryGetValue(modelId, out var relevantModels))
        {
            // Transform DTO to view model
            var transformedModelsConfigurations = relevantModels.Select(x => _ModelConfigurationBuilder.CreateModelConfiguration(x)).Where(x => x is not null);
            // The null-forgiving operator is justified by the preceding Where filter.
            configurations.AddRange(transformedModelsConfigurations!);
        }

        // The default configuration is only built locally here and is not upserted to the server.
        if (configurations.Count == 0)
        {
            // Create the default model configuration and select it
            ModelConfiguration? defaultModel = await CreateDefaultModelTemplate(modelId);
            if (defaultModel is not null) configurations.Add(defaultModel);
            // The check comes after the await so a superseded refresh does not add its default
            // into a collection a newer refresh owns.
            if (generation != _UpdateGeneration) return;
        }

        // Add fetched templates to collection
        foreach (var configuration in configurations)
        {
            ConfigurationTemplates.Add(configuration);
        }

        // Only preselect if we have anything in the collection
        if (preselectTemplate && ConfigurationTemplates.Count > 0) SelectedModelTemplate = ConfigurationTemplates[0];
    }

    /// <summary>
    /// Creates a default model configuration based on the properties
    /// </summary>
    /// <param name="modelID">ID of the model to use</param>
    private async Task<ModelConfiguration?> CreateDefaultModelTemplate(Guid modelID)
    {
        // The model id is passed as its string form.
        var modelConfigFetchResult = await ApiService.Resources.GetConfigurationPropertiesForModel(modelID.ToString());
        // A failed fetch yields null, which leaves the template list empty.
        if (!modelConfigFetchResult.TryPickT0(out var modelConfigDTO, out _)) return null;

        ModelConfigurationPropertiesDto modelConfigurationDto = modelConfigDTO.Value;
        return _ModelConfigurationBuilder.CreateModelConfiguration(modelConfigurationDto);
    }
    #endregion
}
