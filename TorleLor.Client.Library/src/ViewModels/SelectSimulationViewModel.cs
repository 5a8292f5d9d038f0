/*
 * Lists the cached simulation definitions and lets the user open one in the editor, open its
 * configuration view, or copy it into a new definition. The chosen definition is kept in the user
 * state service, and SetDefinitionFromUserState reads it back against the resource cache to set
 * SelectedDefinition and DefinitionIsSelected. Loading runs SelectAndLoadSimulation, then
 * SaveSimulationInUserState, LoadSimulation and AssureThatConfigurationIsSet. When no
 * configuration can be settled, the user is sent to the configuration manager with
 * UserIsSelectingConfiguration set, and loading resumes on back navigation. Copying fetches the
 * full definition, asks for a new name, creates the definition, gives each page a new id and
 * refreshes the list.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper.Internal;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Resources;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Mapper;
using TorleLor.Editor.Models;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.Collections.Generic;

namespace TorleLor.Client.Library.ViewModels;

public partial class SelectSimulationViewModel : SimulationClientBaseViewModel
{
	/// <summary>
	/// Holds the selected simulation and configuration; this view model reads selection back from
	/// here rather than trusting its own properties.
	/// </summary>
	private readonly IUserStateService _UserStateService;
	private readonly IPageImportService _PageImportService;
	/// <summary>
	/// Cache of simulation definitions keyed by simulation id; Definitions is rebuilt from its
	/// values.
	/// </summary>
	private readonly ISimulationResourceCacheService _ResourceCacheService;
	private readonly IDefinitionConfigurationService _DefinitionConfigurationService;

	#region observable properties

	/// <summary>
	/// Becomes true once UpdateDefinitionCollection has run, so OnNavigation fills the list from
	/// the cache only when it has not been filled yet.
	/// </summary>
	[ObservableProperty]
	private bool _wasUpdated;

	[ObservableProperty]
	private bool _hasDefinitions;

	[ObservableProperty]
	private bool _definitionIsSelected;

	/// <summary>
	/// Set when loading had to hand over to the configuration manager; back navigation resumes
	/// loading only while it is true.
	/// </summary>
	[ObservableProperty]
	private bool _userIsSelectingConfiguration;

	[ObservableProperty]
	private ObservableCollection<SimulationInfo> _definitions = [];

	[ObservableProperty]
	private SimulationInfo? _selectedDefinition;

	#endregion


	public SelectSimulationViewModel(IUserStateService userStateService,
		ISimulationResourceCacheService resourceCacheService, ISimulationApiService apiService,
		IPageImportService pageImportService, ISettingsService settingsService,
		IDefinitionConfigurationService definitionConfigurationService,
		IClientCommunicationService communicationService) : base(
		apiService, settingsService, communicationService)
	{
		_UserStateService = userStateService;
		_PageImportService = pageImportService;
		_ResourceCacheService = resourceCacheService;
		_DefinitionConfigurationService = definitionConfigurationService;
	}

	/// <summary>
	///     Hook for inheriting view models, called after <see cref="UpdateDefinitionCollection" />
	///     has refreshed the collection
	/// </summary>
	/// <returns></returns>
	protected virtual Task OnDefinitionsUpdated()
	{
		return Task.CompletedTask;
	}

	/// <summary>
	/// The payload selects the case. A RecentProject whose simulation is cached is stored as the
	/// selection. A non-empty Guid found in the cache refreshes the list, unless it was refreshed
	/// just above, and is stored. Any other payload, such as Guid.Empty, only reads the current
	/// selection back.
	/// </summary>
	public override async void OnNavigation(object? payload)
	{
		base.OnNavigation(payload);

		// Prevents a second rebuild in the Guid branch, which would clear the collection and lose
		// the configuration selection.
		bool collectionWasJustUpdated = false;

		// Try populate with available data first
		if (!WasUpdated)
		{
			UpdateDefinitionCollection();
			collectionWasJustUpdated = true;
		}

		SimulationInfo simulationInfo;

		// A recent project whose simulation id is no longer in the cache is ignored without a
		// message.
		if (payload is RecentProject project && _ResourceCacheService.SimulationDefinitions.TryGetValue(
			    project.SimulationId,
			    out SimulationInfo simulationFromRecentlyOpened))
		{
			await SaveSimulationInUserState(simulationFromRecentlyOpened);
		}

		// Check if the user provided a simulation id
		if (payload is Guid simulationId && simulationId != Guid.Empty &&
		    _ResourceCacheService.SimulationDefinitions.TryGetValue(simulationId, out simulationInfo))
		{
			// Check if already updated, prevents losing config selection
			if (!collectionWasJustUpdated)
				UpdateDefinitionCollection();

			await SaveSimulationInUserState(simulationInfo);
		}

		await SetDefinitionFromUserState();
	}

	/// <summary>
	/// Loading resumes only when this view sent the user to the configuration manager, and then
	/// only if both a simulation and a configuration are now in user state.
	/// </summary>
	public override async void OnNavigationAfterBackNavigation(object? payload)
	{
		// If the user started selecting a configuration we allow the call to navigate to the configuration view.
		base.OnNavigationAfterBackNavigation(payload);

		if (!UserIsSelectingConfiguration)
			return;

		// Cleared before any await, so a later back navigation does not start loading a second
		// time.
		UserIsSelectingConfiguration = false;
		SimulationInfo? userStateDefinition = _UserStateService.SelectedSimulation;
		SimulationConfigurationDto? userStateConfig = _UserStateService.Configuration;

		// No simulation and therefor no configuration was selected
		if (userStateDefinition == null || userStateConfig == null)
			return;

		await SelectAndLoadSimulation(userStateDefinition);
	}

	/// <summary>
	/// Generated change hook for SelectedDefinition. Null is ignored, so clearing the selection
	/// leaves user state alone. The toolkit setter skips this hook when the value is equal, so
	/// SetDefinitionFromUserState assigning the same instance does not call it again.
	/// </summary>
	async partial void OnSelectedDefinitionChanged(SimulationInfo? value)
	{
		if (value == null)
			return;

		DefinitionIsSelected = true;
		await SaveSimulationInUserState(value);
	}

	#region Commands

	[RelayCommand]
	private async Task AddSimulation()
	{
		await SwitchViewAsync<CreateSimulationViewModel>();
	}

	/// <summary>
	/// The user state step runs first so that LoadSimulation sees this simulation as selected.
	/// LoadSimulation is still called when that step declines to change the selection.
	/// </summary>
	[RelayCommand]
	private async Task SelectAndLoadSimulation(SimulationInfo? simulation)
	{
		if (simulation == null)
			return;

		await SaveSimulationInUserState(simulation);
		await LoadSimulation(simulation);
	}

	[RelayCommand]
	private async Task SelectAndConfigureSimulation(SimulationInfo? simulation)
	{
		if (simulation == null)
			return;

		await SaveSimulationInUserState(simulation);
		await OpenConfiguration(simulation);
	}

	/// <summary>
	/// Fetches the full definition, with the same call LoadSimulation uses, because the listed
	/// entry is only a summary. Success goes to the copying overload; no content and errors are
	/// reported as toasts that include the simulation id.
	/// </summary>
	[RelayCommand]
	private async Task CopySimulation(SimulationInfo? simulation)
	{
		if (simulation == null)
			return;

		SingleSimulationDefinitionEntryApiResult response =
			await ApiService.SimulationDefinitions.GetSimulationDefinitionByID(simulation.SimulationId, true);

		await response.Match(
			success => CopySimulation(success.Value),
			noContent => ShowInformationAsync(noContent.Message, noContent),
			error => ShowErrorAsync(
				$"{Resources.Resources.SimulationDefinition_Toast_Error_ErrorWhileFetching}\n{simulation.SimulationId}",
				error));
	}

	/// <summary>
	/// The copy gets the source description and a date range from one month before today up to
	/// today.
	/// </summary>
	private async Task CopySimulation(SimulationDefinitionDTO simulationToCopy)
	{
		InputDialogResult result = await LocalisedDialogs.RequestDefinitionIdentifier();

		// Only an entered name continues; a cancelled or invalid dialog returns without any
		// message.
		if (!result.TryPickT0(out string newName, out OneOf.OneOf<Cancelled, Invalid> _))
			return;

		SimulationDefinitionDTO? resultingSimulation =
			await CreateSimulation(newName, simulationToCopy.Description, DateTime.Today.AddMonths(-1), DateTime.Today);

		// CreateSimulation has already shown the error when it returns null.
		if (resultingSimulation == null)
			return;

		var addedPages = new List<EditorPageDto>();

		foreach (EditorPageDto page in simulationToCopy.Pages)
		{
			// Pages without an editor item cache are left out of the copy.
			if (page.EditorItemCache == null)
				continue;

			// The cache is mapped to the editor model so the import service can adjust it, then
			// mapped back. Each page gets a new Guid so it does not reuse the source page id.
			var editorItemCache = EditorItemCacheMapper.FromDto(page.EditorItemCache);
			_PageImportService.UpdateCacheForImport(editorItemCache);
			var createdPage = new EditorPageDto(Guid.NewGuid(), page.Header, page.Description,
				EditorItemCacheMapper.ToDto(editorItemCache));

			addedPages.Add(createdPage);
		}

		// The pages are attached to the newly created definition's ID, not to the source
		// definition.
		RequestApiResult response = await ApiService.SimulationDefinitions.Update(
			new SimulationDefinitionForUpdateDTO(resultingSimulation.ID, resultingSimulation.Identifier,
				resultingSimulation.Description, addedPages));

		// Success and failure are both reported here. The list is refreshed whatever the update result was.
		if (response.IsT0)
			await ShowSuccessAsync("Successfully copied definition", TextNotificationArgs.Headerless);
		else
			ShowError("Error when copying definition pages: '" + newName + "'");

		await FetchAvailableSimulations();
	}

	/// <summary>
	/// Returns the created definition, or null after showing an error. Switch is used only for
	/// reporting, and IsT0 then decides the return value.
	/// </summary>
	protected async Task<SimulationDefinitionDTO?> CreateSimulation(string identifier, string description,
		DateTime startDate, DateTime endDate)
	{
		var definitionDto = new SimulationDefinitionForCreationDTO(identifier, description, startDate, endDate);

		// We create a simulation with the specified name, description and dates
		SingleSimulationDefinitionEntryApiResult result = await ApiService.SimulationDefinitions.Create(definitionDto);

		string messageBase = "Error when creating definition: '" + identifier + "'";

		result.Switch(
			success => { },
			noContent => { ShowError(messageBase + "\n\nApi did not return content"); },
			error =>
			{
				ErrorData e = error.Value;
				// When the error carries no data or a blank message, only the base text naming the
				// identifier is shown.
				if (e == null || string.IsNullOrWhiteSpace(e.Message))
					ShowError(messageBase ?? "");
				else
					ShowError(messageBase + "\n\n" + error.Value.Message);
			}
		);

		if (!result.IsT0)
			return null;

		SimulationDefinitionDTO dto = result.AsT0.Value;
		return dto;
	}


	#endregion

	#region Logic

	/// <summary>
	/// MakeSureConfigIsSaved returning false stops the switch, and neither the user state nor the
	/// view properties change.
	/// </summary>
	private async Task SaveSimulationInUserState(SimulationInfo? simulation)
	{
		if (simulation == null)
			return;

		bool shouldContinue = await _DefinitionConfigurationService.MakeSureConfigIsSaved();

		if (!shouldContinue)
			return;

		_UserStateService.SelectActiveSimulation(simulation);
		await SetDefinitionFromUserState();
	}

	/// <summary>
	/// When nothing is selected, SelectedDefinition is cleared. When the stored id is missing from
	/// the cache, only DefinitionIsSelected is set to false and SelectedDefinition keeps its value.
	/// </summary>
	private async Task SetDefinitionFromUserState()
	{
		bool definitionSelected = _UserStateService.IsSimulationSelected;

		if (!definitionSelected)
		{
			SelectedDefinition = null;
			return;
		}

		Guid selectedSimulationId = _UserStateService.SelectedSimulationId;

		if (!_ResourceCacheService.SimulationDefinitions.TryGetValue(selectedSimulationId,
			    out SimulationInfo? simulation))
		{
			DefinitionIsSelected = false;
			return;
		}

		SelectedDefinition = simulation;
		DefinitionIsSelected = true;

		// We do not want to save the config here. If the user wants to continue using the existing config, we fetch it again on actual load
		await Task.CompletedTask;
	}
	
	/// <summary>
	/// Returns false for null or when no configuration could be settled, including the hand-over to
	/// the configuration manager. Otherwise the result of the fetch-and-open overload is returned.
	/// </summary>
	private async Task<bool> LoadSimulation(SimulationInfo? simulation, SimulationConfigurationDto? configuration = null)
	{
		if (simulation == null)
			return false;

		bool configurationIsSet = await AssureThatConfigurationIsSet(simulation, configuration);

		if (!configurationIsSet)
			return false;

		return await LoadSimulation(simulation.SimulationId);
	}

	/// <summary>
	/// Shows an indeterminate progress toast, fetches the full definition and ends the toast
	/// according to the outcome. Only success opens the editor. The result is false only for the
	/// error case (T2), so the no-content case returns true even though the editor does not open.
	/// </summary>
	private async Task<bool> LoadSimulation(Guid simulationId)
	{
		ProgressNotificationController loadingMessageController =
			await ShowIndeterminedProgressAsync(Resources.Resources.Loading_InProgress_Header,
				Resources.Resources.SimulationDefinition_Toast_Loading_Start);

		// Fetch whole simulation, since only the summary has been loaded on the select simulation view
		SingleSimulationDefinitionEntryApiResult response =
			await ApiService.SimulationDefinitions.GetSimulationDefinitionByID(simulationId, true);

		await response.Match(
			success =>
			{
				loadingMessageController.SetFinished(true,
					Resources.Resources.SimulationDefinition_Toast_Loading_Success + "\n" +
					success.Value.Identifier, Resources.Resources.Loading_Finished_Success_Header);
				return OpenEditor(success.Value);
			},
			noContent =>
			{
				loadingMessageController.SetFinished(false,
					Resources.Resources.SimulationDefinition_Toast_Loading_Failure,
					Resources.Resources.Loading_Finished_Failure_Header);
				return ShowInformationAsync(noContent.Message, noContent);
			},
			error =>
			{
				loadingMessageController.SetFinished(false,
					Resources.Resources.SimulationDefinition_Toast_Loading_Failure,
					Resources.Resources.Loading_Finished_Failure_Header);
				return ShowErrorAsync(
					$"{Resources.Resources.SimulationDefinition_Toast_Error_ErrorWhileFetching}\n{simulationId}",
					error);
			});

		return response.IsT2 == false;
	}

	private async Task OpenEditor(SimulationDefinitionDTO selectedEntry)
	{
		Trace.TraceInformation("Navigating to editor");
		await SwitchViewAsync<EditorViewModel>(selectedEntry, true);
	}

	/// <summary>
	/// Sends the definition and its known configurations together as one navigation payload for the
	/// configuration manager.
	/// </summary>
	private async Task LetUserSelectConfiguration(SimulationInfo definition, List<SimulationConfigurationDto> configs)
	{
		var container = new DefinitionAndConfigurations
		{
			SimulationDefinition = definition,
			Configs = configs
		};

		await SwitchViewAsync<ConfigurationManagerViewModel>(container, true);
	}

	private async Task OpenConfiguration(SimulationInfo simulationInfo)
	{
		Trace.TraceInformation("Navigating to configuration");
		await SwitchViewAsync<SimulationConfigurationViewModel>(simulationInfo, true);
	}

	/// <summary>
	/// HandleManualApiUpdateRequest receives the progress controller and can stop the refresh. A
	/// failed cache update ends the toast with a failure and leaves the list unchanged. Otherwise
	/// the list is rebuilt and its count is reported.
	/// </summary>
	[RelayCommand]
	private async Task FetchAvailableSimulations()
	{
		ProgressNotificationController controller = await ShowIndeterminedProgressAsync("Please wait, fetching available simulations..");
		bool shouldContinue = await HandleManualApiUpdateRequest(controller);

		if (!shouldContinue)
			return;

		bool success = await _ResourceCacheService.UpdateSimulationDefinitions();

		if (!success)
        {
			controller.SetFinished(false, "Failed to fetch simulations");
			return;
        }

		UpdateDefinitionCollection();
		controller.SetFinished(true, $"Updated definitions, found {Definitions.Count} simulation definitions");
	}

	/// <summary>
	/// async void, so callers continue before OnDefinitionsUpdated has finished. HasDefinitions is
	/// set before the hook runs.
	/// </summary>
	protected virtual async void UpdateDefinitionCollection()
	{
		Definitions.Clear();

		// Items appear in the order the cache enumerates them; the ids are not used.
		foreach ((Guid id, SimulationInfo simulation) in _ResourceCacheService.SimulationDefinitions)
		{
			Definitions.Add(simulation);
		}

		WasUpdated = true;
		HasDefinitions = Definitions.Count > 0;
		await OnDefinitionsUpdated();
	}

	/// <summary>
	/// Picks a configuration in this order: the configuration argument, then a configuration
	/// already selected in user state, then the only configuration the service returns. When none
	/// applies, the user is sent to choose and the method returns false.
	/// </summary>
	private async Task<bool> AssureThatConfigurationIsSet(SimulationInfo simulation, SimulationConfigurationDto? configuration = null)
    {
		SimulationConfigurationDto? userStateConfig = null;

		if (configuration == null)
		{
			if (_UserStateService.IsConfigurationSelected)
				userStateConfig = _UserStateService.Configuration;

			if (userStateConfig == null)
			{
				List<SimulationConfigurationDto> configs = await _DefinitionConfigurationService.GetConfigurations(simulation.SimulationId);

				if (TryToPickSingleConfiguration(simulation, configs))
					return true;

				UserIsSelectingConfiguration = true;
				// Let user make decision, 2 options. Make new, or select existing
				await LetUserSelectConfiguration(simulation, configs);
				return false;
			}
		}
		else
        {
			userStateConfig = configuration;
        }

		// If we just created a config, or the user selected an existing configuration, it is now set and will be returned
		_UserStateService.SelectActiveConfigurationForSimulation(simulation, userStateConfig);
		// The result is read back from user state, so it is false if selecting the configuration
		// did not leave stored configuration data.
		return _UserStateService.IsConfigurationSelected && _UserStateService.ConfigurationStorage != null;
	}

	/// <summary>
	/// Selects a configuration automatically only when exactly one exists. Zero, or two and more,
	/// return false and leave the choice to the user.
	/// </summary>
	private bool TryToPickSingleConfiguration(SimulationInfo simulation, List<SimulationConfigurationDto> configs)
    {
		if (configs.Count != 1)
			return false;

		SimulationConfigurationDto? lastUsedConfig = configs.FirstOrDefault();

		// Reached only when the single list entry is itself null.
		if (lastUsedConfig == null)
			return false;

		_UserStateService.SelectActiveConfigurationForSimulation(simulation, lastUsedConfig);
		return _UserStateService.IsConfigurationSelected && _UserStateService.Configuration != null;
	}
	#endregion
}
