/*
 * Wraps the authentication controller's calls: sign-in, sign-out by user name, sign-out by user id
 * and sign-out-all. Each method builds a request through the ApiRoute chain with an
 * AuthenticateAction and sends it with SendMessage. A non-success status is mapped through
 * ErrorForUnsuccessfulStatusCode before the body is looked at. Sign-in then reads a JwtTokenDto
 * from the reply, and the sign-out methods hand the response to RequestResult.
 */
using System.Net.Http.Json;
using System.Threading.Tasks;
using OneOf;
using SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services.Api;

public class AuthenticationApiService: ApiMessageService, IAuthenticationApiService {
    public AuthenticationApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }
    
    public async Task<SignInApiResult> SignInUser(string username, string password) {
        var content = new UserSignInDto() { UserName = username, Password = password };
        
        var message = ApiRoute
            .ToController.For.Authentication
            .UsingAction(AuthenticateAction.SignIn)
            .AddJsonContent(content)
            .BuildMessage();
        
        // The message is sent outside the try below, so anything SendMessage throws reaches the
        // caller; only reading the body is caught.
        var response = await SendMessage(message);
        
        if (!response.IsSuccessStatusCode) return ApiMessageService.ErrorForUnsuccessfulStatusCode(response);
        
        try {
            var result = await response.Content.ReadFromJsonAsync<JwtTokenDto>(SerializerOptions);
            // A body that deserializes to null, such as the JSON literal null, is reported as an
            // error rather than as a token.
            if (result is null) return new ErrorData("Failed to read response").AsError();

            return result.AsSuccess();
        } catch (Exception ex) {
            return ex.AsError("Failed to read result from request");
        }
    }

    public async Task<RequestApiResult> SignOutUser(string username) {
        var content = new UserSignOutDto() { UserName = username };
        
        var message = ApiRoute
            .ToController.For.Authentication
            .UsingAction(AuthenticateAction.SignOut)
            .AddJsonContent(content)
            .BuildMessage();
        
        // Unlike SignInUser, the sign-out calls pass true as the second argument of SendMessage.
        var response = await SendMessage(message, true);

        if (!response.IsSuccessStatusCode) return ApiMessageService.ErrorForUnsuccessfulStatusCode(response);
        
        return RequestResult(response);
    }

    /// <summary>
    /// Sends no body; the user id travels only as the last route segment.
    /// </summary>
    public async Task<RequestApiResult> SignOutUserUsingId(Guid userId) {
        var message = ApiRoute
            .ToController.For.Authentication
            .UsingAction(AuthenticateAction.SignOutUsingId(userId))
            .BuildMessage();
        
        var response = await SendMessage(message, true);

        if (!response.IsSuccessStatusCode) return ApiMessageService.ErrorForUnsuccessfulStatusCode(response);
        
        return RequestResult(response);
    }

    /// <summary>
    /// Also sends no body; the action alone selects sign-out-all.
    /// </summary>
    public async Task<RequestApiResult> SignOutAll() {
        var message = ApiRoute
            .ToController.For.Authentication
            .UsingAction(AuthenticateAction.SignOutAll)
            .BuildMessage();
        
        var response = await SendMessage(message, true);
        if (!response.IsSuccessStatusCode) return ApiMessageService.ErrorForUnsuccessfulStatusCode(response);
        
        return RequestResult(response);
    }
}
