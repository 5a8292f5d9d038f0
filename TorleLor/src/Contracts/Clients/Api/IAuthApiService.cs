using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Defines methods for interacting with the authentication API.
/// </summary>
public interface IAuthApiService
{
	/// <summary>
	/// Attempts to log in a user with the given username and password.
	/// </summary>
	/// <param name="user">The username of the user.</param>
	/// <param name="password">The password of the user.</param>
	/// <returns>A task that represents the asynchronous operation. The task result contains an <see cref="ApiSubNrResults"/> instance.</returns>
	/// <remarks>
	/// This method logs in a user using the provided username and password. If no user is found with the provided username, the method will return a <see cref="UnauthorizedResult"/>.
	/// If the account is locked, the method will return a <see cref="LockedResult"/>. If the password is incorrect, the method will return a <see cref="NotFoundResult"/>.
	/// If the login is successful, the method will return an <see cref="OkObjectResult"/>.
	/// </remarks>
	Task<ApiSubNrResults> Login(string user, string password);
}
