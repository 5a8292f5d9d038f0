/*
 * Holds the logged-in user and JWT token for the client and raises Updated after each change, so
 * listeners can react to login or token refresh.
 */
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Models;

public class ClientUserInfo
{
    /// <summary>
    /// Invoked if the current user info was updated.
    /// </summary>
    public event EventHandler? Updated;
    /// <summary>
    /// Indicates whether the user is currently logged in or not.
    /// </summary>
    public bool IsUserLoggedIn { get; private set; }
    /// <summary>
    /// Container for the current application user, if logged in.
    /// </summary>
    public ClientUser? CurrentUser { get; private set; } = null;
    /// <summary>
    /// The JWT Token for the current application user.
    /// </summary>
    public JwtTokenDto? CurrentToken { get; private set; } = null;
    /// <summary>
    /// Updates user info.
    /// </summary>
    /// <param name="user">The <see cref="ClientUser"/> to update</param>
    /// <param name="token">The <see cref="JwtTokenDto"/> to update for.</param>
    public void Update(ClientUser user, JwtTokenDto token)
    {
        // Counts as logged in only when both user and token are non-null, so passing null for
        // either logs the user out.
        this.IsUserLoggedIn = user is not null && token is not null;
        this.CurrentUser = user;
        this.CurrentToken = token;

        // Raised after all three properties are set, so handlers see a consistent state.
        this.Updated?.Invoke(this, EventArgs.Empty);
    }
    /// <summary>
    /// Update user info.
    /// </summary>
    /// <param name="token">The <see cref="JwtTokenDto"/> to update for.</param>
    public void Update(JwtTokenDto token)
    {
        // Replaces only the token; IsUserLoggedIn and CurrentUser keep their values.
        this.CurrentToken = token;

        this.Updated?.Invoke(this, EventArgs.Empty);
    }
}
