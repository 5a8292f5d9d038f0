/*
 * Keeps a status bar's bindable state in step with three services and offers commands that open
 * related views. The constructor subscribes to status events from the API service, the user
 * service and the user-state service. Each handler copies the current values into observable
 * properties, which raise change notifications for bound views. The four commands each call the
 * base class's SwitchViewAsync with another view model type and a null payload.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class StatusBarViewModel : SimulationClientBaseViewModel, IStatusBarViewModel
    {
        [ObservableProperty]
        ApiStatus _ApiStatus;

        [ObservableProperty]
        bool _IsUserSignedIn;

        [ObservableProperty]
        ClientUser? _SignedInUser;

        [ObservableProperty]
        bool _HasActiveSimulation;

        [ObservableProperty]
        string _ActiveSimulationName = string.Empty;
        
        [ObservableProperty]
        bool _HasActiveConfiguration;

        [ObservableProperty]
        string _ActiveConfigurationName = string.Empty;
        
        /// <summary>
        /// Construction
        /// </summary>
        /// <param name="apiService"></param>
        /// <param name="settingsService"></param>
        public StatusBarViewModel(
            IUserStateService userStateService,
            IClientUserService userService,
            ISimulationApiService apiService,
            ISettingsService settingsService,
            IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
        {
            // ApiService comes from the base class. The user and user-state services are not
            // stored in fields and are reached only through their events.
            ApiService.StatusChanged += SimulationApiService_StatusChanged;
            userService.StatusChanged += ClientUserService_StatusChanged;
            userStateService.StatusChanged += UserStateService_StatusChanged;
        }

        private void UserStateService_StatusChanged(object? sender, EventArgs e)
        {
            // Values are read from the sender, not from a stored reference. An event whose sender
            // does not implement IUserStateService is ignored and leaves all four properties
            // unchanged.
            if (sender is not IUserStateService service) return;

            HasActiveSimulation = service.IsSimulationSelected;
            // A null selection or identifier falls back to an empty string, so this handler never
            // assigns null to the name properties.
            ActiveSimulationName = service.SelectedSimulation?.Name ?? string.Empty;
            
            HasActiveConfiguration = service.IsConfigurationSelected;
            ActiveConfigurationName = service.ConfigurationIdentifier ?? string.Empty;
        }

        /// <summary>
        /// Handle event from api indicating that it has changed status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationApiService_StatusChanged(object? sender, ApiStatus e)
        {
            // The event argument carries the new status itself, so no sender check is needed here.
            ApiStatus = e;
        }

        private void ClientUserService_StatusChanged(object? sender, EventArgs args)
        {
            // As in the user-state handler, only a sender implementing IClientUserService updates
            // the sign-in properties. SignedInUser becomes null whenever CurrentUser is null.
            if (sender is not IClientUserService service) return;

            IsUserSignedIn = service.IsUserLoggedIn;
            SignedInUser = service.CurrentUser;
        }
        
        /// <summary>
        /// Each RelayCommand method becomes a generated command property, such as
        /// OpenApiStatusDetailsCommand, that bound controls can invoke.
        /// </summary>
        [RelayCommand]
        async Task OpenApiStatusDetails()
        {
            await SwitchViewAsync<ApiStatusViewModel>(null);
        }
        
        [RelayCommand]
        async Task OpenLogin()
        {
            await SwitchViewAsync<UserLoginViewModel>(null);
        }

        [RelayCommand]
        async Task GoToSelectSimulation()
        {
            await SwitchViewAsync<SelectSimulationViewModel>(null);
        }
        
        [RelayCommand]
        async Task GoToSelectConfiguration()
        {
            await SwitchViewAsync<ConfigurationManagerViewModel>(null);
        }
    }
}
