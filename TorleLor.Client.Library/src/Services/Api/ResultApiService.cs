/*
 * Fetches and deletes simulation results through the Results controller of the API, using message
 * sending, serializer options and status-code error mapping from ApiMessageService. Each method
 * builds a route from ApiRoute and ResultAction, sends it with authentication, and stops early on
 * a non-success status. The read methods then parse the JSON body and wrap it as a success, a
 * NoContent or an error value. The delete methods return the integer in the body, or 0 whenever
 * the call or the read fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services.Api;

public class ResultApiService : ApiMessageService, IResultApiService
{
    public ResultApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    {
    }

    public async Task<MonitorApiResults> GetMonitoredResults(Guid runnerID)
    {
        var route = ApiRoute.ToController
                    .For.Results
                    .UsingAction(ResultAction.GetResultDataForRunner(runnerID));
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        // A failed status returns before the body is touched, so ErrorForUnsuccessfulStatusCode
        // alone decides what the caller sees for non-success codes.
        if (!response.IsSuccessStatusCode)
            return ErrorForUnsuccessfulStatusCode(response);

        // Any exception while parsing the body becomes an error value instead of propagating to
        // the caller.
        try
        {
            var result = await response.Content
                                        .ReadFromJsonAsync<AssetPropertyMonitoringResultContainer>(SerializerOptions);
            // ReadFromJsonAsync gives null for a JSON null body, which is reported as a read
            // failure rather than as a success with no data.
            if (result is null)
                return new ErrorData("Failed to read response").AsError();

            return result.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }


    public async Task<FinishedSimulationApiResults> GetFinishedSimulationsForDefinition(Guid simulationId)
    {
        var route = ApiRoute.ToController
                    .For.Results
                    .UsingAction(ResultAction.GetResultsForDefinition(simulationId));
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        if (!response.IsSuccessStatusCode)
            return ErrorForUnsuccessfulStatusCode(response);

        try
        {
            var result = await response.Content
                                        .ReadFromJsonAsync<List<FinishedSimulationDto>>(SerializerOptions);
            if (result is null)
                return new ErrorData("Failed to read response").AsError();

            // An empty list is returned as NoContent, separate from the null-body error, so
            // callers can tell that nothing matched apart from a failed read.
            if (result.Count == 0)
                return new NoContent("Found no results");

            return result.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }
    public async Task<FinishedSimulationApiResults> GetLatestResults(int amount)
    {
        // The amount goes into the query data as text, so 20 is sent as an "amount" value of "20".
        var route = ApiRoute.ToController
                            .For.Results
                            .UsingAction(ResultAction.GetLatestResults)
                            .AppendQueryData("amount", amount.ToString());
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        if (!response.IsSuccessStatusCode)
            return ErrorForUnsuccessfulStatusCode(response);

        // A response without content is answered with NoContent before any JSON read, so an empty
        // body is not treated as a parse failure.
        if (response.HasNoContent())
            return new NoContent("Found no finished results");

        try
        {
            var result = await response.Content
                                        .ReadFromJsonAsync<List<FinishedSimulationDto>>(SerializerOptions);
            if (result is null)
                return new ErrorData("Failed to read response").AsError();

            if (result.Count == 0)
                return new NoContent("Found no results");

            return result.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }



    public async Task<FinishedSimulationApiResult> GetResultForRunner(Guid runnerId)
    {
        var route = ApiRoute.ToController
                    .For.Results
                    .UsingAction(ResultAction.GetResultForRunner(runnerId));
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        if (!response.IsSuccessStatusCode)
            return ErrorForUnsuccessfulStatusCode(response);

        // The runner id is included in the message, which tells apart which lookup found nothing.
        if (response.HasNoContent())
            return new NoContent($"Found no finished result for id '{runnerId}'");

        try
        {
            var result = await response.Content
                                        .ReadFromJsonAsync<FinishedSimulationDto>(SerializerOptions);
            if (result is null)
                return new ErrorData("Failed to read response").AsError();

            return result.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read result from request");
        }
    }

    public async Task<int> DeleteResultById(Guid runnerID)
    {
        var route = ApiRoute.ToController
                    .For.Results
                    .UsingAction(ResultAction.DeleteResultByID(runnerID));
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        // A failed status, an empty body and an unreadable body all give 0, so callers cannot tell
        // these cases apart from a server reply of 0.
        if (!response.IsSuccessStatusCode)
            return 0;

        if (response.HasNoContent())
            return 0;


        try
        {
            // The body is expected to be a single JSON integer, which is returned unchanged.
            var result = await response.Content
                                        .ReadFromJsonAsync<int>(SerializerOptions);
            return result;
        }
        catch { return 0; }        
    }


    public async Task<int> DeleteAll()
    {
        var route = ApiRoute.ToController
                    .For.Results
                    .UsingAction(ResultAction.DeleteAll());
        var message = route.BuildMessage();
        var response = await SendMessage(message, authenticate: true);
        // This follows the same rule as DeleteResultById: every failure path ends in 0 rather than
        // an error value.
        if (!response.IsSuccessStatusCode)
            return 0;

        if (response.HasNoContent())
            return 0;

        try
        {
            var result = await response.Content
                                        .ReadFromJsonAsync<int>(SerializerOptions);
            return result;
        }
        catch { return 0; }    
    }
}
