using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Interface for the Authentication API service.
/// </summary>
public interface IAuthenticationApiService : IApiMessageService
{
	/// <summary>
	/// This method signs in an application user by asynchronously sending a GET request with a given username
	/// and password to the ApiEndpoints.AuthenticationEndpoints API. It reads the response and attempts to deserialize it into an ApiToken with ApiSubNrResults.TokenCreated.
	/// If successful, the token's instance is set in the AppTokenHandler class. If not, the method calls LogFailedRequestDetails and throws an HttpRequestException.
	/// </summary>
	/// <param name="username"> The username.</param>
	/// <param name="password">The password.</param>
	/// <returns>The result data with the error messages or operation success.</returns>
	Task<SignInApiResult> SignInUser(string username, string password);

	/// <summary>
	/// Signs out all currently registered users from the API.
	/// </summary>
	/// <returns>A Task object that represents the asynchronous operation.</returns> 
	Task<RequestApiResult> SignOutAll();

	/// <summary>
	/// Signs out a specific user from the system using their username.
	/// </summary>
	/// <param name="username">The username of the user to sign out.</param>
	/// <returns>A Task representing the asynchronous operation. The task resolves to a <see cref="RequestApiResult"/>.</returns>
	Task<RequestApiResult> SignOutUser(string username);

	/// <summary>
	/// Signs out a specific user from the system using their user ID.
	/// </summary>
	/// <param name="userId">The unique identifier of the user to sign out.</param>
	/// <returns>A Task representing the asynchronous operation. The task resolves to a <see cref="RequestApiResult"/>.</returns>
	Task<RequestApiResult> SignOutUserUsingId(Guid userId);
}
