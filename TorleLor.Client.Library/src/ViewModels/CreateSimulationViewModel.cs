/*
 * Collects a name, description and date range for a new simulation, checks that the name and
 * description are filled in, creates the definition through the simulation API and reports the
 * outcome. On success it refreshes the cached simulation definitions and then switches to the
 * simulation selection view with the new simulation's ID. Failures are reported inside the
 * creation helper, so the command only has to check for a null result.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class CreateSimulationViewModel : SimulationClientBaseViewModel
    {
        readonly IDispatcherService _Dispatcher;
        readonly ISimulationResourceCacheService _ResourceCacheService;

        [ObservableProperty]
        private string _SimulationName = string.Empty;

        [ObservableProperty]
        private string _SimulationDescription = string.Empty;

        [ObservableProperty]
        private DateTime _SimulationStartDate;

        [ObservableProperty]
        private DateTime _SimulationEndDate;


        public CreateSimulationViewModel(
            IDispatcherService dispatcher,
            ISimulationResourceCacheService resourceCacheService,
            ISimulationApiService apiService, 
            ISettingsService settingsService, 
            IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
        {
            _Dispatcher = dispatcher;
            _ResourceCacheService =  resourceCacheService;

            // The range defaults to the month ending today; AddMonths clamps the day, so an end
            // date on the 31st gives a start on the last day of a shorter previous month.
            SimulationEndDate = DateTime.Today;
            SimulationStartDate = SimulationEndDate.AddMonths(-1);    
        }

        public override string ViewModelTitle => "Create simulation";

        #region private implementation
        [RelayCommand]
        private async Task CreateSimulation()
        {
            string name = SimulationName;
            string description = SimulationDescription;

            // The name is checked before the description, so only one warning is shown per attempt
            // even when both are blank; text made only of whitespace counts as blank.
            if (string.IsNullOrWhiteSpace(SimulationName))
            {
                await ShowWarningAsync("Please enter a simulation name first");
                return;
            }

            if (string.IsNullOrWhiteSpace(SimulationDescription))
            {
                await ShowWarningAsync("Please enter a simulation description first");
                return;
            }

            DateTime startDate = SimulationStartDate;
            DateTime endDate = SimulationEndDate;


            SimulationDefinitionDTO createdSimulation = await CreateSimulation(name, description, startDate, endDate);
    
            // No second message is needed here, because the helper has already shown an error for
            // every outcome other than success.
            if (createdSimulation is null)
                return;

            await ShowSuccessAsync("Simulation has been created");

            Guid simulationId = createdSimulation.ID;

            // Runs after the success message and before the view switch; the switch happens
            // whether or not the refresh reports success.
            await FetchAvailableSimulations();


            await SelectAndLoadSimulation(simulationId);
        }


        protected async Task<SimulationDefinitionDTO> CreateSimulation(string identifier, string description, 
            DateTime startDate, DateTime endDate)
        {
            SimulationDefinitionForCreationDTO definitionDto = new SimulationDefinitionForCreationDTO(identifier, description, startDate, endDate);
            SingleSimulationDefinitionEntryApiResult result = await ApiService.SimulationDefinitions.Create(definitionDto);

            string messageBase = $"Error when creating definition: '{identifier}'";

            // Success needs no message. The no-content and error cases show an error that starts
            // with the definition name, and the API's error message is appended only when one is
            // present and not blank.
            result.Switch(success =>
            {

            },
            noContent =>
            {
                ShowError($"{messageBase}\n\n" +
                    $"Api did not return content");
            },
            error =>
            {
                var errorData = error.Value;
                if (errorData is null || String.IsNullOrWhiteSpace(errorData.Message))
                    ShowError($"{messageBase}");
                else
                    ShowError($"{messageBase}\n\n" +
                        $"{error.Value.Message}");
            });

            // IsT0 is the success case; any other outcome returns null to the caller.
            if (!result.IsT0)
                return null;

            SimulationDefinitionDTO dto = result.AsT0.Value;
            return dto;
        }


        async Task<bool> FetchAvailableSimulations()
        {
            // A false answer from the base class's update check stops the refresh before the cache
            // is touched.
            bool shouldContinue = await HandleManualApiUpdateRequest();
            if (!shouldContinue) return false;

           return  await _ResourceCacheService.UpdateSimulationDefinitions();
        }

        async Task SelectAndLoadSimulation(Guid simulationId)
        {
          await SwitchViewAsync<SelectSimulationViewModel>(simulationId,false);
        }
        #endregion
    }
}
