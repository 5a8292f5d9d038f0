using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Interfaces.Services;

//This service holds the current signed in user for the client
public interface IClientUserService
{
    /// <summary>
    /// Raised when the signed in user changes, so listeners can reread the token and user
    /// properties.
    /// </summary>
    event EventHandler StatusChanged;

    JwtTokenDto? CurrentToken { get; }
    ClientUser? CurrentUser { get; }
    bool IsUserLoggedIn { get; }

    /// <summary>
    /// Returns false when sign in fails instead of throwing, so callers must check the result.
    /// </summary>
    Task<bool> SignInUser(ClientUser user, string password);

    Task SignOutUser();
}
