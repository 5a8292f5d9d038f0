/*
 * Sends three requests to the heartbeat controller, each built with the same fluent route builder
 * and passed through the base service's SendMessage, and returns every outcome as a result value.
 * CheckHeartbeat only tells success from failure and never reads a body. GetCurrentConfiguration
 * and GetApiHealthStatus follow one pattern: a non-success status maps to an error, an empty or
 * null body maps to no content, and anything else is deserialized into its DTO. The class has no
 * fields of its own, so the calls need no particular order.
 */
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using ReturnValues = SiMon_Common.ReturnValues;
using SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using OneOf.Types;
using TorleLor.Shared.Results;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api
{
    /// <summary>
    /// Checks whether the API is reachable and reads its configuration and health data.
    /// </summary>
    public class HeartbeatApiService : ApiMessageService, IHeartbeatApiService
    {
        public HeartbeatApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }
        
        public async Task<RequestApiResult> CheckHeartbeat()
        {
            var message = ApiRoute.ToController
                .For.Heartbeat
                .UsingAction(HeartbeatAction.CheckHeartbeat)
                .BuildMessage();
            
            // Any non-success status falls out of the try block to the generic error below; only
            // an exception gives the more specific message.
            try
            {
                var response = await SendMessage(message);
                // Only the status line is checked; any body the server sends is ignored.
                if (response.IsSuccessStatusCode)
                    return new Success();
            }
            catch (Exception ex)
            {
                return ex.AsError("Error while fetching resources");
            }

            // The status code is not part of this error, so a 404 and a 500 look the same to the
            // caller.
            return new ErrorData("Unknown issue").AsError();
        }
        
        public async Task<ApiConfigurationResult> GetCurrentConfiguration()
        {
            var message = ApiRoute.ToController
                .For.Heartbeat
                .UsingAction(HeartbeatAction.GetApiConfiguration)
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                // Non-success statuses are mapped synchronously from the response, so an error
                // body is never read in this file.
                if (!response.IsSuccessStatusCode)
                    return ErrorForUnsuccessfulStatusCode(response);

                // An empty body and a body of JSON null both give the same no-content message.
                if (response.HasNoContent())
                    return new ReturnValues.NoContent("No configuration received");
                
                // Malformed JSON throws inside the try block, so it comes back as the fetch error,
                // not as no content.
                var config = await response.Content.ReadFromJsonAsync<ApiConfigurationDto>();
                if (config is null)
                    return new ReturnValues.NoContent("No configuration received");
                
                return config.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError("Error while fetching resources");
            }
        }
        
        /// <summary>
        /// Follows the same steps as GetCurrentConfiguration, with its own no-content message and
        /// the health DTO as the success value.
        /// </summary>
        public async Task<ApiHealthStatusResult> GetApiHealthStatus()
        {
            var message = ApiRoute.ToController
                .For.Heartbeat
                .UsingAction(HeartbeatAction.GetApiHealth)
                .BuildMessage();
            
            try
            {
                var response = await SendMessage(message);
                // As in the configuration read, the error body is not read before mapping the
                // status.
                if (!response.IsSuccessStatusCode)
                    return ErrorForUnsuccessfulStatusCode(response);
                
                if (response.HasNoContent())
                    return new ReturnValues.NoContent("No health-data received");
                
                var config = await response.Content.ReadFromJsonAsync<ApiHealthStatusDto>();
                if (config is null)
                    return new ReturnValues.NoContent("No health-data received");

                return config.AsSuccess();
            }
            catch (Exception ex)
            {
                // Catches transport failures from SendMessage, including an HttpClient timeout,
                // which surfaces as a TaskCanceledException, as well as deserialization errors.
                return ex.AsError("Error while fetching resources");
            }
        }
    }
}
