/*
 * Sends requests to the HTTP API with a bearer token taken from the shared user info, then turns
 * the responses into result values for the services derived from this class. SendMessage refreshes
 * the token before sending if the stored one looks expired. After a 401 it refreshes once more and
 * resends a copy of the request. RefreshToken writes the new token into ClientUserInfo, so any
 * service that holds the same instance sends the new token from then on. The static helpers map a
 * response to Success, Unauthorized or Error<ErrorData>, and the async ones also read the error
 * body for the message.
 */
namespace TorleLor.Client.Library.Services.Api;

using System.Diagnostics;
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using OneOf.Types;
using SiMon_Common;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Exceptions;
using TorleLor.Shared.Results;

public abstract class ApiMessageService : ObservableObject, IApiMessageService
{
    /// <summary>
    /// Fields are included and property names match in any casing. RefreshToken uses these options
    /// to read the new token.
    /// </summary>
    protected ApiMessageService(HttpClient client, ClientUserInfo userInfo)
    {
        Client = client;
        UserInfo = userInfo;
        SerializerOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
        };
    }

    protected HttpClient Client { get; private set; }
    protected ClientUserInfo UserInfo { get; }
    protected JsonSerializerOptions SerializerOptions { get; }

    /// <summary>
    /// All later sends and token refreshes use the new client, because Client is read each time a
    /// call is made.
    /// </summary>
    public void ChangeClient(HttpClient client)
    {
        Client = client;
    }

    /// <summary>
    /// With authenticate false, no token is attached and no retry is made. Any exception is traced
    /// and returned as a 408 response, including one thrown by the refresh request, so callers only
    /// ever see a response.
    /// </summary>
    protected async Task<HttpResponseMessage> SendMessage(HttpRequestMessage message, bool authenticate = true)
    {
        try
        {
            var attemptedToRefreshToken = false;
            var refreshedToken = false;

            if (authenticate)
            {
                // Checking the clock first avoids a round trip with a token that has already
                // expired.
                if (!ShouldTokenBeValid())
                {
                    attemptedToRefreshToken = true;
                    refreshedToken = await RefreshToken();
                }

                AddBearerToken(message);
            }

            var firstResponse = await Client.SendAsync(message);

            if (firstResponse.IsSuccessStatusCode)
                return firstResponse;

            if (!authenticate)
                return firstResponse;

            if (firstResponse.StatusCode is not HttpStatusCode.Unauthorized)
                return firstResponse;

            // If a refresh has just succeeded and the server still answers 401, a second refresh
            // would not help. A refresh that was attempted but failed gets one more try below.
            if (attemptedToRefreshToken && refreshedToken)
                return firstResponse;

            refreshedToken = await RefreshToken();

            if (!refreshedToken)
                return firstResponse;

            // The original request has already been sent and cannot be sent again, so a copy with
            // the same content, options and headers is sent instead.
            var clonedMessage = await CloneHttpRequestMessageAsync(message);

            // The header copied from the original may already hold the old bearer value;
            // Headers.Add appends, so the copied value is removed before the new one is added.
            clonedMessage.Headers.Remove("Authorization");
            AddBearerToken(clonedMessage);

            return await Client.SendAsync(clonedMessage);
        }
        catch (Exception exception)
        {
            Trace.TraceError($"Error while sending message: {exception}");

            return new HttpResponseMessage(HttpStatusCode.RequestTimeout);
        }
    }

    /// <summary>
    /// The token counts as valid only if the user is logged in, an access token is present and the
    /// current UTC time is before Expiration. A token whose Expiration equals the current time
    /// counts as expired.
    /// </summary>
    private bool ShouldTokenBeValid()
    {
        if (!UserInfo.IsUserLoggedIn)
            return false;

        if (UserInfo.CurrentToken is not { AccessToken: not null } token)
            return false;

        return DateTime.UtcNow < token.Expiration;
    }

    /// <summary>
    /// When the user is not logged in or has no token, the request goes out with no Authorization
    /// header, and a 401 reply leads to the refresh-and-retry path in SendMessage.
    /// </summary>
    private void AddBearerToken(HttpRequestMessage message)
    {
        if (!UserInfo.IsUserLoggedIn)
            return;

        if (UserInfo.CurrentToken is not { } token)
            return;

        message.Headers.Add("Authorization", $"Bearer {token.AccessToken}");
    }

    /// <summary>
    /// Posts the current token to the authentication refresh route through Client directly rather
    /// than through SendMessage, so no bearer header is added and the call does not recurse. It
    /// returns false for a missing token, a failure status, or an empty or unreadable body.
    /// </summary>
    private async Task<bool> RefreshToken()
    {
        var token = UserInfo.CurrentToken;

        if (token is null)
            return false;

        Trace.TraceInformation("Refreshing token");

        var message = ApiRoute.ToController.For.Authentication
            .UsingAction(AuthenticateAction.Refresh)
            .AddJsonContent(token)
            .BuildMessage();

        var response = await Client.SendAsync(message);

        if (!response.IsSuccessStatusCode)
            return false;

        try
        {
            var tokenContent = await response.Content.ReadFromJsonAsync<JwtTokenDto>(SerializerOptions);

            if (tokenContent is null)
                return false;

            // The stored token is replaced here, so the AddBearerToken call that follows the
            // refresh picks up the new access token.
            UserInfo.Update(tokenContent);

            Trace.TraceInformation($"Refreshed token, valid until: {UserInfo.CurrentToken?.Expiration.ToString() ?? "unknown"}");
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }
    
    /// <summary>
    /// Uses only the status code. RequestResultAsync also reads the error body through
    /// HandleFailedRequest.
    /// </summary>
    protected static RequestApiResult RequestResult(HttpResponseMessage message)
    {
        if (message.IsSuccessStatusCode)
            return new Success();

        return ErrorForUnsuccessfulStatusCode(message);
    }

    protected static async Task<RequestApiResult> RequestResultAsync(HttpResponseMessage message)
    {
        if (message.IsSuccessStatusCode)
            return new Success();

        return await HandleFailedRequest(message);
    }

    protected static RequestApiResult RequestResultWithContent(HttpResponseMessage message, string messageContent)
    {
        if (message.IsSuccessStatusCode)
            return new Success();

        return ErrorForUnsuccessfulStatusCodeAndContent(message, messageContent);
    }

    /// <summary>
    /// A 401 is checked first and becomes Unauthorized with an empty message. Any other failure
    /// becomes an Error.
    /// </summary>
    protected static AuthorizedRequestApiResult AuthorizedRequestResult(HttpResponseMessage message)
    {
        if (!message.IsSuccessStatusCode && message.StatusCode is HttpStatusCode.Unauthorized)
            return new Unauthorized("");

        if (message.IsSuccessStatusCode)
            return new Success();

        return ErrorForUnsuccessfulStatusCode(message);
    }

    protected static async Task<AuthorizedRequestApiResult> AuthorizedRequestResultAsync(HttpResponseMessage message)
    {
        if (!message.IsSuccessStatusCode && message.StatusCode is HttpStatusCode.Unauthorized)
            return new Unauthorized("");
        
        if (message.IsSuccessStatusCode)
            return new Success();
        
        return await HandleFailedRequest(message);
    }
    
    protected static Error<ErrorData> LogAndReturnErrorFromException(Exception exception)
    {
        return exception.AsError("Error while fetching resources");
    }

    /// <summary>
    /// For example, a 404 gives "Received unsuccessful status code: NotFound". The overload that
    /// takes content gives "NotFound: " followed by the content.
    /// </summary>
    protected static Error<ErrorData> ErrorForUnsuccessfulStatusCode(HttpResponseMessage message) =>
        ErrorForUnsuccessfulStatusCode(message.StatusCode);

    protected static Error<ErrorData> ErrorForUnsuccessfulStatusCode(HttpStatusCode statusCode) =>
        new ErrorData($"Received unsuccessful status code: {statusCode}").AsError();

    protected static Error<ErrorData> ErrorForUnsuccessfulStatusCode(HttpStatusCode statusCode, string content) =>
        new ErrorData($"{statusCode}: {content}").AsError();

    protected static Error<ErrorData> ErrorForUnsuccessfulStatusCodeAndContent(
        HttpResponseMessage message,
        string content
    )
    {
        return ErrorForUnsuccessfulStatusCode(message.StatusCode, content);
    }

    /// <summary>
    /// Since the httpRequestMessage cannot be reused, we need to clone it, see
    /// https://stackoverflow.com/a/50783579
    /// </summary>
    /// <param name="req"></param>
    /// <returns></returns>
    protected static async Task<HttpRequestMessage> CloneHttpRequestMessageAsync(HttpRequestMessage req)
    {
        var clone = new HttpRequestMessage(req.Method, req.RequestUri);

        MemoryStream ms = new MemoryStream();

        if (req.Content != null)
        {
            // The body is buffered into memory so the copy has its own readable stream.
            await req.Content.CopyToAsync(ms).ConfigureAwait(false);
            // The stream is rewound after copying. Without this, the cloned content would read
            // from the end and send an empty body.
            ms.Position = 0;
            clone.Content = new StreamContent(ms);

            // A fresh StreamContent carries none of the original content headers, such as
            // Content-Type, so they are copied over.
            foreach (var h in req.Content.Headers)
                clone.Content.Headers.Add(h.Key, h.Value);
        }

        clone.Version = req.Version;


        foreach (var option in req.Options)
            clone.Options.Set(new HttpRequestOptionsKey<object>(option.Key), option.Value);


        // Values are copied without validation, including any Authorization header, which
        // SendMessage then removes and replaces.
        foreach (var header in req.Headers)
            clone.Headers.TryAddWithoutValidation(header.Key, header.Value);

        return clone;
    }

    /// <summary>
    /// Handles 404, 400, 401 and 500 by putting the server's message into the error, read as JSON
    /// for 404, 401 and 500 and as plain text for 400. A missing or blank message, any other
    /// status, or a body that cannot be read or parsed falls back to the status-only error.
    /// </summary>
    protected static async Task<Error<ErrorData>> HandleFailedRequest(HttpResponseMessage response)
    {
        try
        {
            switch (response.StatusCode)
            {
                case HttpStatusCode.NotFound:
                    var notFoundException = await response.Content.ReadFromJsonAsync<NotFoundException>();

                    if (notFoundException is null || string.IsNullOrWhiteSpace(notFoundException.Message))
                        return ErrorForUnsuccessfulStatusCode(response);

                    return ErrorForUnsuccessfulStatusCodeAndContent(response, notFoundException.Message);
                case HttpStatusCode.BadRequest:
                    var badRequestContent = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrWhiteSpace(badRequestContent))
                        return ErrorForUnsuccessfulStatusCode(response);

                    return ErrorForUnsuccessfulStatusCodeAndContent(response, badRequestContent);
                case HttpStatusCode.Unauthorized:
                    var unauthorizedException = await response.Content.ReadFromJsonAsync<UnauthorizedException>();

                    if (unauthorizedException is null || string.IsNullOrWhiteSpace(unauthorizedException.Message))
                        return ErrorForUnsuccessfulStatusCode(response);

                    return ErrorForUnsuccessfulStatusCodeAndContent(response, unauthorizedException.Message);
                case HttpStatusCode.InternalServerError:
                    var serverErrorDetails = await response.Content.ReadFromJsonAsync<ErrorDetails>();

                    if (serverErrorDetails is null || string.IsNullOrWhiteSpace(serverErrorDetails.Message))
                        return ErrorForUnsuccessfulStatusCode(response);

                    return ErrorForUnsuccessfulStatusCodeAndContent(response, serverErrorDetails.Message);
                default:
                    return ErrorForUnsuccessfulStatusCode(response);
            }
        }
        catch
        {
            return ErrorForUnsuccessfulStatusCode(response);
        }
    }
}
