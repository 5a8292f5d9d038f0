/*
 * Logs a client in by posting the user name and password as JSON to the auth controller's
 * client-login action, then turns the reply into an ApiSubNrResults value. A failed status goes to
 * HandleFailedRequest. A response that HasNoContent reports yields NoContent with an empty
 * message. A readable token is returned as success. Any exception thrown while sending or reading
 * becomes an error result.
 */
using System.Net.Http.Json;
using OneOf;
using OneOf.Types;
using SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services.Api;

public class AuthApiService: ApiMessageService, IAuthApiService {
    public AuthApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) {
    }

    public async Task<ApiSubNrResults> Login(string user, string password) {
        var dto = new LoginDto(user, password);

        var content = JsonContent.Create(dto, options: SerializerOptions);

        var message = ApiRoute
            .ToController.For.Auth
            .UsingAction(AuthAction.Login())
            .BuildMessage(content);

        try {
            var response = await Client.SendAsync(message);

            if (!response.IsSuccessStatusCode) {
                return await HandleFailedRequest(response);
            }

            if (response.HasNoContent()) return new NoContent("");
            
            // The token is read without SerializerOptions, so the default web settings of
            // System.Net.Http.Json apply here, unlike when the request body was written.
            var token = await response.Content.ReadFromJsonAsync<JwtTokenDto>();
            if (token is null) return new NoContent("Token could not be read from content");
            
            return token.AsSuccess();
        } catch (Exception ex) {
            return ex.AsError("Failed to read response");
        }
    }
}
