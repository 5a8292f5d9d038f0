/*
 * Lets a user sign in with a name and password, or sign out, and mirrors the user service's
 * current state. The constructor stores the service, subscribes to its StatusChanged event and
 * runs UpdateForStatusChange once, so the properties are correct before any event fires. Each
 * later event repeats the same refresh, which also sets the title. Navigating away detaches the
 * handler.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels
{
    public partial class UserLoginViewModel : SimulationClientBaseViewModel
    {
        readonly IClientUserService _UserService;
        [ObservableProperty]
        string _UserName = string.Empty;

        [ObservableProperty]
        string _Password = string.Empty;

        [ObservableProperty]
        bool _IsSignedIn = false;

        [ObservableProperty]
        ClientUser? _SignedInUser;

        /// <summary>
        /// This is the fallback text when no user is signed in. UpdateForStatusChange restores the
        /// same text whenever CurrentUser is null.
        /// </summary>
        [ObservableProperty]
        string _SignedInUserName = "gravatar-wants-to-have-a-value";

        /// <summary>
        /// TitleData
        /// </summary>
        public override string ViewModelTitle { get; protected set; } = "Sign-in";

        /// <summary>
        /// Construction
        /// </summary>
        public UserLoginViewModel(IClientUserService userService,
            ISimulationApiService apiService,
            ISettingsService settingsService,
            IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
        {
            _UserService = userService;
            _UserService.StatusChanged += UserService_StatusChanged;
            UpdateForStatusChange();
        }


        [RelayCommand]
        async Task SignIn()
        {
            // The progress controller is finished with true or false, each with its own message,
            // depending on the boolean that SignInUser returns.
            var controller = await ShowIndeterminedProgressAsync("Attempting to sign in");
            // Only the user name goes into the ClientUser, and the password is passed to
            // SignInUser separately.
            var user = new ClientUser { UserName = UserName };
            var result = await _UserService.SignInUser(user, Password);
            if(result)
            {
                controller.SetFinished(true, "Successfully signed in");
            }
            else
            {
                controller.SetFinished(false, "Failed to sign in");
            }
        }

        [RelayCommand]
        async Task SignOut()
        {
            await _UserService.SignOutUser();
        }

        private void UserService_StatusChanged(object? sender, EventArgs e)
        {
            UpdateForStatusChange();
        }

        private void UpdateForStatusChange()
        {
            IsSignedIn = _UserService.IsUserLoggedIn;
            SignedInUser = _UserService.CurrentUser;
            SignedInUserName = SignedInUser?.UserName ?? "gravatar-wants-to-have-a-value";
            // This runs after IsSignedIn is set, so the title matches the new state: signed in
            // gives "Sign-out", otherwise "Sign-in".
            UpdateTitle();
        }

        public override void OnAwayNavigation()
        {
            base.OnAwayNavigation();
            // Detaching here stops the service from calling back into this instance after
            // navigation away.
            _UserService.StatusChanged -= UserService_StatusChanged;
        }

        private void UpdateTitle()
        {
            ViewModelTitle = IsSignedIn ? "Sign-out" : "Sign-in";
        }
    }
}
