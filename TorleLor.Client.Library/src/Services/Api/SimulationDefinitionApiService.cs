/*
 * Client wrappers for the simulation definitions API controller: each method builds a route from
 * ApiRoute and SimulationDefinitionAction, turns it into a request message, and sends it through
 * the base ApiMessageService with authentication. Non-success responses are passed to
 * HandleFailedRequest, an empty body becomes a NoContent result, and a JSON body is read with the
 * shared SerializerOptions into DTOs wrapped as success. Any exception thrown while sending or
 * reading inside the try block is turned into an error result, so callers receive a result object
 * instead of an exception.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.Common;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Extensions.Configuration;
using SiMon_Common.Extensions;
using SiMon_Common.Models;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

namespace TorleLor.Client.Library.Services.Api;

public class SimulationDefinitionApiService : ApiMessageService, ISimulationDefinitionApiService
{
    public SimulationDefinitionApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    {
    }

    /// <summary>
    /// The id goes into the route as its string form; the whole response, successful or not, is
    /// handed to AuthorizedRequestResult without a status check here.
    /// </summary>
    public async Task<AuthorizedRequestApiResult> Delete(Guid id)
    {
        var route = ApiRoute.ToController
                    .For.SimulationDefinitions
                    .UsingAction(SimulationDefinitionAction.DeleteSingle(id.ToString()));
        var message = route.BuildMessage();
        try
        {
            var result = await SendMessage(message, authenticate: true);
            return AuthorizedRequestResult(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    /// <summary>
    /// Same flow as Delete, but the action names no id.
    /// </summary>
    public async Task<AuthorizedRequestApiResult> DeleteAll()
    {
        var route = ApiRoute.ToController
                    .For.SimulationDefinitions
                    .UsingAction(SimulationDefinitionAction.DeleteAll);
        var message = route.BuildMessage();
        try
        {
            var result = await SendMessage(message, authenticate: true);
            return AuthorizedRequestResult(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<SimulationDefinitionEntryApiResults> GetAllSimulationDefinitions()
    {
        var route = ApiRoute.ToController
                    .For.SimulationDefinitions
                    .UsingAction(SimulationDefinitionAction.GetAll);
        var message = route.BuildMessage();
        try
        {
            var response = await SendMessage(message, authenticate: true);
            // Failures are checked before the content checks, so an error response never reaches
            // deserialization.
            if (!response.IsSuccessStatusCode)
            {
                return await HandleFailedRequest(response);
            }

            // An empty body is caught here, before ReadFromJsonAsync is given nothing to parse.
            if (response.HasNoContent())
                return new NoContent("Found no remote simulation definitions");

            var definitions = await response.Content
                                                .ReadFromJsonAsync<List<SimulationDefinitionDTO>>(SerializerOptions);
            // A null result or an empty JSON array also yields NoContent, with a different
            // message, so callers see "no definitions" rather than an empty success list.
            if (definitions is null || definitions.Count == 0)
                return new NoContent("No remote simulation definitions");


            return definitions.AsSuccess(); ;
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<SingleSimulationDefinitionEntryApiResult> GetSimulationDefinitionByID(Guid id, bool loadPages = false)
    {
        // The loadPages flag only chooses which action route is built; the response is handled the
        // same way in both cases.
        SimulationDefinitionAction action = loadPages
                    ? SimulationDefinitionAction.GetByIdWithPages(id)
                    : SimulationDefinitionAction.GetById(id);

        var route = ApiRoute.ToController
                            .For.SimulationDefinitions
                            .UsingAction(action);
        var message = route.BuildMessage();
        try
        {
            var response = await SendMessage(message, authenticate: true);
            if (!response.IsSuccessStatusCode)
            {
                return await HandleFailedRequest(response);
            }
            if (response.HasNoContent())
                return new NoContent($"Found no simulation definition for id '{id.ToString()}'");

            var definition = await response.Content
                                            .ReadFromJsonAsync<SimulationDefinitionDTO>(SerializerOptions);
            // A body of JSON "null" deserializes to null and is reported as NoContent instead of
            // success.
            if (definition is null)
                return new NoContent("No simulation definition for identifier " + id.ToString());

            return definition.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }



    public async Task<SingleSimulationDefinitionEntryApiResult> Create(SimulationDefinitionForCreationDTO entry)
    {
        // The DTO is serialized with the same options used for reading responses, so property
        // naming matches in both directions.
        var content = JsonContent.Create(entry, options: SerializerOptions);
        var route = ApiRoute.ToController
                            .For.SimulationDefinitions
                            .UsingAction(SimulationDefinitionAction.Create);
        var message = route.BuildMessage(content);
        try
        {
            var response = await SendMessage(message, authenticate: true);
            if (!response.IsSuccessStatusCode)
            {
                return await HandleFailedRequest(response);
            }
            // A successful create is expected to echo the created definition; an empty body is
            // reported as NoContent, not success.
            if (response.HasNoContent())
                return new NoContent("Create returned no content");

            var definition = await response.Content
                                                .ReadFromJsonAsync<SimulationDefinitionDTO>(SerializerOptions);
            if (definition is null)
                return new NoContent("Failed to parse content");

            return definition.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<RequestApiResult> Update(SimulationDefinitionForUpdateDTO entry)
    {
        var content = JsonContent.Create(entry, options: SerializerOptions);
        // The target id comes from entry.ID, so the route and the body always name the same
        // definition.
        var route = ApiRoute.ToController
                            .For.SimulationDefinitions
                            .UsingAction(SimulationDefinitionAction.Update(entry.ID.ToString()));
        var message = route.BuildMessage(content);
        try
        {
            var response = await SendMessage(message, authenticate: true);
            if (!response.IsSuccessStatusCode)
            {
                return await HandleFailedRequest(response);
            }
            // With no body the result is built from the response alone.
            if (response.HasNoContent())
                return RequestResult(response);

            // A body, if present, is not deserialized; it is read as raw text and attached to the
            // result unchanged.
            string resultContent = await response.Content.ReadAsStringAsync();
            return RequestResultWithContent(response, resultContent);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
}
