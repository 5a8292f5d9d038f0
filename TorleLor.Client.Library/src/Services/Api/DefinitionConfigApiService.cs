/*
 * Client for the definition configuration endpoints, offering deletes by several kinds of key,
 * bulk deletes, list and single reads, and an upsert. Each method builds a request from the
 * ApiRoute chain with a DefinitionConfigAction overload, sends it through SendMessage, and turns
 * the response into a result, catching exceptions into error results. The deletes leave status
 * handling to RequestResultAsync. The upsert checks the status itself and returns the response
 * text. Reads check the status, then HasNoContent, then deserialize with the default web JSON
 * settings.
 */
using OneOf.Types;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api;
public class DefinitionConfigApiService : ApiMessageService, IDefinitionConfigApiService
{
    public DefinitionConfigApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    { 
    }
    public async Task<RequestApiResult> DeleteConfiguration(Guid definitionId, string identifier)
    {
        // UrlPathEncode escapes spaces as %20 and non-ASCII characters but leaves characters such
        // as '/' and '?' as they are, so "cfg 1" goes into the route as "cfg%201".
        string encodedIdentifier = System.Web.HttpUtility.UrlPathEncode(identifier);
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.Delete(definitionId.ToString(), encodedIdentifier))
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
    public async Task<RequestApiResult> DeleteConfiguration(Guid configId) 
    {
        // Deletes by the configuration's own id alone; the overloads before and after it also take
        // the definition id.
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.Delete(configId))
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    } 
    public async Task<RequestApiResult> DeleteConfiguration(Guid definitionId, Guid configId)
    {
        // This overload passes both ids as Guids, while the string-identifier overload receives
        // the definition id already converted with ToString.
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.Delete(definitionId, configId))
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<RequestApiResult> DeleteAllConfigurations()
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.DeleteAll())
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
    public async Task<RequestApiResult> DeleteAllConfigurationsForID(Guid simulationID)
    {
        // The simulation id is turned into its string form here, whereas GetAllForID below takes
        // the Guid itself.
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.DeleteAllForId(simulationID.ToString()))
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await RequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
    public async Task<DefinitionConfigsApiResult> GetConfigsForAllDefinitions() 
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.GetAll())
            .BuildMessage();
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if (!response.IsSuccessStatusCode)
            {
                // A failed status returns before the body is touched, with HandleFailedRequest
                // awaited on the response.
                return (await HandleFailedRequest(response));
            }
            if (response.HasNoContent())
            {
                return ("Found no elements").AsNoContent();
            }
            List<SimulationConfigurationDto>? list = await response.Content.ReadFromJsonAsync<List<SimulationConfigurationDto>>();
            // An empty list such as [] and a JSON null both map to NoContent with the same
            // message, so a success always holds at least one configuration.
            if (list == null || list.Count == 0)
            {
                return ("Found no elements").AsNoContent();
            }

            return list.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<DefinitionConfigsApiResult> GetConfigsForDefinition(Guid definitionId) 
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.GetAllForID(definitionId))
            .BuildMessage();
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if (!response.IsSuccessStatusCode)
            {
                return (await HandleFailedRequest(response));
            }
            if (response.HasNoContent())
            {
                // The HasNoContent branch and the empty-list branch both yield NoContent, but
                // their messages differ slightly ("element" versus "elements").
                return ("Found no element").AsNoContent();
            }
            List<SimulationConfigurationDto>? list = await response.Content.ReadFromJsonAsync<List<SimulationConfigurationDto>>();
            if (list == null || list.Count == 0)
            {
                return ("Found no elements").AsNoContent();
            }

            return list.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
    public async Task<SingleDefinitionConfigApiResult> GetConfigForDefinition(
        Guid definitionId, Guid configId) 
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.GetSingleForID(definitionId, configId))
            .BuildMessage();
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if (!response.IsSuccessStatusCode)
            {
                return (await HandleFailedRequest(response));
            }
            if (response.HasNoContent())
            {
                return ("Found no element").AsNoContent();
            }
            SimulationConfigurationDto? configuration = await response.Content.ReadFromJsonAsync<SimulationConfigurationDto>();
            // A JSON null body counts as not found, so callers see NoContent rather than an error.
            if(configuration is null)
                return ("Found no element").AsNoContent();

            return configuration.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
    public async Task<SingleDefinitionConfigApiResult> GetConfigForDefinition(
        Guid definitionId, string configIdentifier)
    {
        // Unlike the string-identifier delete, this passes configIdentifier to the route without
        // URL path encoding.
        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.GetSingleForID(definitionId, configIdentifier))
            .BuildMessage();
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            if (!response.IsSuccessStatusCode)
            {
                return (await HandleFailedRequest(response));
            }
            if (response.HasNoContent())
            {
                return ("Found no element").AsNoContent();
            }
            SimulationConfigurationDto? configuration = await response.Content.ReadFromJsonAsync<SimulationConfigurationDto>();
            if (configuration is null)
                return ("Found no element").AsNoContent();

            return configuration.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }

    }
    public async Task<RequestApiResult> UpsertDefinitionConfiguration(SimulationConfigurationDto dto)
    {
        // JsonContent serializes the dto lazily when the request is written, so a serialization
        // exception is raised during sending inside the try block and caught below.
        JsonContent content = JsonContent.Create(dto, null, SerializerOptions);

        HttpRequestMessage message = ApiRoute.ToController.For.DefinitionConfigs.UsingAction(
            DefinitionConfigAction.Upsert())
            .BuildMessage(content);
        try
        {
            HttpResponseMessage response = await SendMessage(message);
            // Unlike the deletes, the status is checked here rather than in RequestResultAsync, so
            // a failed upsert goes through HandleFailedRequest.
            if(!response.IsSuccessStatusCode)
            {
                return (await HandleFailedRequest(response));
            }
            // On success the whole body is read as a string and passed together with the response
            // to RequestResultWithContent, which builds the returned result.
            string resultContent = await response.Content.ReadAsStringAsync();
            return RequestResultWithContent(response, resultContent);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }
}
