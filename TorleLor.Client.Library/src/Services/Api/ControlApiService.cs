/*
 * Wraps the simulation control endpoints: reading run status for one runner or for all of them,
 * starting one or several runs of a simulation, and stopping a runner. Each method builds an
 * HttpRequestMessage from the ApiRoute fluent chain with a ControlAction and sends it through the
 * inherited SendMessage. It then turns the outcome into a result type and catches exceptions from
 * sending and reading. Status queries deserialize the body with the shared SerializerOptions,
 * while the start and stop calls pass the raw response to the base class's result helpers.
 */
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api;

/// <summary>
/// Holds no state of its own; the HttpClient and ClientUserInfo are handed to ApiMessageService.
/// </summary>
public class ControlApiService : ApiMessageService, IControlApiService
{
    public ControlApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    {        
    }
    public async Task<CurrentStatusApiResult> GetSimulationStatus(Guid runnerID) 
    {
        // The request is built outside the try block, so an exception thrown while composing the
        // route reaches the caller instead of becoming an error result.
        HttpRequestMessage message = ApiRoute.ToController.For.Controls.UsingAction(
            ControlAction.GetStatusForRunner(runnerID))
            .BuildMessage();

        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if(!response.IsSuccessStatusCode)
            {
                // Non-success status codes return before any body is read, and the base class
                // turns the response into the error.
                return (ErrorForUnsuccessfulStatusCode(response));
            }

            SimulationStatusDto? result = await response.Content.ReadFromJsonAsync<SimulationStatusDto>(SerializerOptions);
            // A body made of the JSON literal null deserializes to null and is reported as an
            // error, not as an empty success.
            if(result is null)
                return new ErrorData("Failed to read response").AsError();

            return result.AsSuccess();
        } 
        catch (Exception ex)
        {
            // Exceptions from sending or from malformed JSON end up here, so awaiting this method
            // yields an error result rather than throwing.
            return ex.AsError("Failed to read result from request");
        }
    }

    public async Task<AllCurrentStatusApiResult> GetSimulationStatus()
    {
        HttpRequestMessage message = ApiRoute.ToController.For.Controls.UsingAction(ControlAction.GetStatus).BuildMessage();
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if (!response.IsSuccessStatusCode)
            {
                return (ErrorForUnsuccessfulStatusCode(response));
            }

            AllSimulationStatusDto? result = await response.Content.ReadFromJsonAsync<AllSimulationStatusDto>(SerializerOptions);
            if (result is null)
                return new ErrorData("Failed to read response").AsError();

            return result.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }

    public async Task<RequestApiResult> StartSimulation(Guid simulationId, SimulationArgumentsDto? arguments = null)
    {
        if (string.IsNullOrWhiteSpace(simulationId.ToString())) return new ErrorData("Invalid simulationId").AsError();
        // Passing null as the media type keeps the default application/json; when arguments is
        // null the body is the JSON literal null rather than being left out.
        JsonContent content = JsonContent.Create(arguments, null, SerializerOptions);

        HttpRequestMessage message = ApiRoute.ToController.For.Controls.UsingAction(
            ControlAction.PostStart(simulationId.ToString()))
            .BuildMessage(content);

        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }

    public async Task<RequestApiResult> StartMultipleSimulations(Guid simulationId, SimulationArgumentsDto? arguments = null)
    {
        if (string.IsNullOrWhiteSpace(simulationId.ToString())) return new ErrorData("Invalid simulationId").AsError();
        JsonContent content = JsonContent.Create(arguments, null, SerializerOptions);

        // Same shape as StartSimulation; only the action differs, PostMultiStart instead of
        // PostStart.
        HttpRequestMessage message = ApiRoute.ToController.For.Controls.UsingAction(
            ControlAction.PostMultiStart(simulationId.ToString()))
            .BuildMessage(content);

        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read results from request");
        }
    }
    public async Task<RequestApiResult> StopSimulation(Guid runnerID)
    {
        HttpRequestMessage message = ApiRoute.ToController.For.Controls.UsingAction(
            ControlAction.PostStop(runnerID))
            .BuildMessage();

        try
        {
            HttpResponseMessage result = await SendMessage(message);
            // The result is built with the synchronous RequestResult, whereas the start methods
            // await RequestResultAsync.
            return RequestResult(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }
}
