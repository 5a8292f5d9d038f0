/*
 * Signs users in and out through the simulation API's authentication endpoints and keeps the
 * session in a ClientUserInfo object passed in from outside. The logged-in flag, current user and
 * token are read straight from that object. Any Updated event it raises, whether caused by this
 * service or elsewhere, is re-raised as StatusChanged. Sign-in changes the session only on a
 * successful response, while sign-out clears it even when the API call fails.
 */
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services
{
    public class ClientUserService : IClientUserService
    {
        private readonly ISimulationApiService _ApiService;
        private readonly ILoggingManager _Logging;

        public event EventHandler? StatusChanged;

        /// <summary>
        /// These read through to ClientUserInfo instead of caching, so they reflect its latest
        /// update.
        /// </summary>
        public bool IsUserLoggedIn { get => ClientUserInfo.IsUserLoggedIn; }
        public ClientUser? CurrentUser { get => ClientUserInfo.CurrentUser; }
        public JwtTokenDto? CurrentToken { get => ClientUserInfo.CurrentToken; }
        public ClientUserInfo ClientUserInfo { get; }

        public ClientUserService(ClientUserInfo clientUserInfo, ISimulationApiService apiService, ILoggingManager logging)
        {
            ClientUserInfo = clientUserInfo;
            _ApiService = apiService;
            _Logging = logging;
            // Forwarding Updated means StatusChanged also fires for updates made to the same info
            // object by other code.
            clientUserInfo.Updated += ClientUserInfo_Updated; ;
        }

        public async Task<bool> SignInUser(ClientUser user, string password)
        {
            _Logging.LogInfo($"Attempt to sign in user {user.UserName}");

            var apiResponse = await _ApiService.Authentication.SignInUser(user.UserName, password);
            // The response is a two-case union: case 0 carries the value stored with the user, and
            // any other case is logged and reported as false without touching the session.
            if (!apiResponse.TryPickT0(out var success, out var error))
            {
                _Logging.LogError($"Error while trying to sign in user '{user.UserName}': {error.Value.ToDialogString()}");
                return false;
            }

            // The session is replaced only after a successful response, pairing the given user
            // with the value returned by the API.
            ClientUserInfo.Update(user, success.Value);
            _Logging.LogInfo($"Signed in user {user.UserName}");
            return true;

        }

        public async Task SignOutUser()
        {
            var user = CurrentUser;
            // With no current user there is nothing to sign out, so no API call is made.
            if (user is null)
                return;

            _Logging.LogInfo($"Attempt to sign out user {user.UserName}");
            var apiResponse = await _ApiService.Authentication.SignOutUser(user.UserName);
            // A failed server-side sign-out is only logged; the local session is still cleared
            // below.
            if (!apiResponse.TryPickT0(out _, out var error))
            {
                _Logging.LogError($"Error while trying to sign out user '{user.UserName}': {error.Value.ToDialogString()}");
            }
            ClientUserInfo.Update(null, null);
            _Logging.LogInfo($"Signed out user {user.UserName}");
        }
        private void RaiseStatusChanged() => StatusChanged?.Invoke(this, EventArgs.Empty);

        private void ClientUserInfo_Updated(object? sender, EventArgs e) => RaiseStatusChanged();



    }
}
