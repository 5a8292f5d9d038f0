/*
 * Base view model for a list of simulation definitions. Derived classes fetch, add, load and
 * delete definitions through the abstract hooks, and this class wraps those hooks in confirmation
 * dialogs, toasts and selection bookkeeping. The delete commands ask for confirmation, call the
 * hook, and on success refresh the list through UpdateCollection and clear the active simulation
 * in the user state service when it is affected. HasDefinitions changes only when
 * CollectionUpdated runs, not when Definitions is assigned.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using SiMon_Common.Interfaces.Services;
using SiMon_Common.Messages.Async;
using SiMon_Common.ReturnValues;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Resources;


namespace TorleLor.Client.Library.ViewModels;

public abstract partial class SimulationDefinitionsViewModel : SimulationClientBaseViewModel
{
	#region Properties

	[ObservableProperty]
	private bool _DetailViewIsOpen;

	[ObservableProperty]
	private bool _HasDefinitions;

	/// <summary>
	/// Changing the selection also raises change notification for DefinitionIsSelected, so bindings
	/// to that flag stay current.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(DefinitionIsSelected))]
	private SimulationInfo? _SelectedDefinition;

	protected IDispatcherService Dispatcher { get; }

	protected IUserStateService UserStateService { get; }

	protected ISimulationResourceCacheService ResourceCache { get; }

	#endregion // Properties


	#region Virtual properties

	public override string ViewModelTitle => Client.Library.Resources.Resources.SimulationDefinition_ViewModel_Title;

	#endregion // Virtual properties
	

	#region Constructor


	protected SimulationDefinitionsViewModel(IUserStateService userStateService, ISimulationResourceCacheService resourceCacheService,
		IDispatcherService dispatcher, ISettingsService settingsService, ISimulationApiService apiService, IClientCommunicationService communicationService)
		: base(apiService, settingsService, communicationService)
	{
		UserStateService = userStateService;
		ResourceCache = resourceCacheService;
		Dispatcher = dispatcher;

		// Definitions is replaced with an empty list through the dispatcher service rather than by
		// a plain assignment.
		dispatcher.Invoke(() => Definitions = []);
	}


	#endregion // Constructor


	#region Abstract methods

	protected abstract Task UpdateCollection();

	protected abstract Task<bool> Add(string identifier, string description = "");

	protected abstract Task<bool> Load(SimulationInfo definition);

	protected abstract Task<bool> DeleteAll();

	protected abstract Task<bool> Delete(SimulationInfo definition);

	#endregion // Abstract methods



	#region Virtual methods

	protected virtual async Task CollectionUpdated()
	{
		// An empty list gives false. A list with any entries gives true.
		HasDefinitions = Definitions.Count > 0;
		await Task.CompletedTask;
	}

	#endregion // Virtual methods


	#region Properties

	[ObservableProperty]
	private List<SimulationInfo> _Definitions = [];

	#endregion // Properties

	public bool DefinitionIsSelected => SelectedDefinition is not null;

	#region Commands

	[RelayCommand]
	protected async Task AddNewDefinition()
	{
		await SwitchViewAsync<CreateSimulationViewModel>();
	}

	[RelayCommand]
	private async Task DeleteAllEntries()
	{
		var yesNoCancelResult = await LocalisedDialogs.ConfirmDeletingAllDefinitions();

		// Only Yes continues. No, Cancel or any other result leaves the data unchanged and shows
		// no toast.
		if (yesNoCancelResult is not YesNoCancelDialogResult.Yes) return;

		var deleted = await DeleteAll();

		if (deleted)
		{
			await UpdateCollection();
			// Called with default arguments, so the active simulation is always reset once every
			// definition has been removed.
			await ResetSelectedDefinition();

			await ShowSuccessAsync(Client.Library.Resources.Resources.SimulationDefinition_Toast_Success_DeleteAllEntries ?? "");
			return;
		}

		await ShowErrorAsync("Failed to delete all simulation definitions");
	}

	[RelayCommand]
	private async Task Update()
	{
		await UpdateCollection();
	}

	[RelayCommand]
	private async Task DeleteEntry(SimulationInfo? definition)
	{
		if (definition is null)
		{
			await ShowErrorAsync(Client.Library.Resources.Resources.SimulationDefinition_Toast_Error_FailedToDeleteSingle);
			return;
		}

		// The id is read before deletion so it can still be used in the toasts and the selection
		// check afterwards.
		var identifier = definition.SimulationId;
		var yesNoCancelResult = await LocalisedDialogs.ConfirmDeletingSingleDefinition();

		if (yesNoCancelResult is not YesNoCancelDialogResult.Yes) return;

		var deleted = await Delete(definition);

		if (deleted)
		{
			await UpdateCollection();
			// Passing the deleted id means the active simulation is cleared only when it is the
			// one that was deleted.
			await ResetSelectedDefinition(true, identifier);

			await ShowSuccessAsync($"{Client.Library.Resources.Resources.SimulationDefinition_Toast_Success_DeleteSingleEntry}\n{identifier}");
			return;
		}

		await ShowErrorAsync($"{Client.Library.Resources.Resources.SimulationDefinition_Toast_Error_FailedToDeleteSingle}:\n{identifier}");
	}

	private async Task ResetSelectedDefinition(bool checkIfSelected = false, Guid? definitionId = null)
	{
		// Returns early only when the check is requested, an id is given, a simulation is selected
		// and that selection differs from the id. For example, deleting A while B is selected
		// keeps B. If nothing is selected, execution falls through and the reset still runs.
		if (checkIfSelected && definitionId is {} selectedDefinition &&
			UserStateService.IsSimulationSelected && UserStateService.SelectedSimulationId != selectedDefinition) return;

		UserStateService.ResetActiveSimulation();
		await Task.CompletedTask;
	}

	[RelayCommand]
	private async Task LoadEntry(SimulationInfo? definition)
	{
		if (definition is null)
		{
			await ShowErrorAsync("Failed to load");
			return;
		}

		var loaded = await Load(definition);
	}

	#endregion // Commands

	#region Methods

	/// <summary>
	/// Ask for identifier
	/// </summary>
	/// <returns>'null' if cancelled or identifier if accepted</returns>
	protected async Task<string?> AskForDefinitionIdentifier()
	{
		var identifierInputResult = await LocalisedDialogs.RequestDefinitionIdentifier();

		// Any result other than the first case yields null without showing a toast.
		var isInvalidOrCancelledInput = identifierInputResult.IsT1 || identifierInputResult.IsT2;
		if (isInvalidOrCancelledInput) return null;

		var identifier = identifierInputResult.AsT0;
		// A blank or whitespace-only identifier shows a warning and also returns null, so callers
		// cannot tell it apart from cancelling.
		if (String.IsNullOrWhiteSpace(identifier))
		{
			await ShowWarningAsync(Client.Library.Resources.Resources.SimulationDefinition_Toast_Error_InvalidIdentifierForCreation);
			return null;
		}

		return identifier;
	}

	#endregion // Methods
}
