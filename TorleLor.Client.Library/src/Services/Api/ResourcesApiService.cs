/*
 * Wraps the Resources controller of a remote HTTP API in typed calls that each return a result
 * object instead of throwing. Every method follows the same path: build a request with the
 * ApiRoute builder, send it through the inherited SendMessage, turn a non-success status into an
 * error, turn an empty body into NoContent, and otherwise deserialize the JSON body and wrap it as
 * a success. Every exception raised along that path, including network and JSON parsing failures,
 * is caught and converted with AsError. The only state is the HttpClient and user info held by the
 * base class, so the methods can be called in any order.
 */
using Microsoft.Extensions.Configuration;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using TorleLor.Shared.Services;
using System.Net.Http.Json;

namespace TorleLor.Client.Library.Services.Api;

/// <summary>
/// Adds no fields of its own; all sending and status-to-error handling comes from
/// ApiMessageService, and each method's return type must accept NoContent, error and success values
/// through conversions defined outside this class.
/// </summary>
public class ResourcesApiService : ApiMessageService, IResourcesApiService
{
    /// <summary>
    /// Hands both arguments straight to the base class, which owns them for the lifetime of the
    /// service.
    /// </summary>
    public ResourcesApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    {
    }

    /// <summary>
    /// Fetches one simulation by identifier and maps the outcome to success, NoContent or error.
    /// </summary>
    public async Task<SingleSimulationApiResult> GetSimulation(string identifier)
    {
        // The identifier goes into the action unchanged; any encoding or validation of it is left
        // to ResourceAction.
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulation(identifier))
            .BuildMessage();

        try
        {
            // Every method in this class passes true as the second argument, so a change to its
            // meaning in the base class affects all of them alike.
            var response = await SendMessage(message, true);

            // The status is tested before the body is touched, so an error response is never
            // parsed as a SimulationDto.
            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            // Checked before deserializing, so a success response that HasNoContent reports as
            // empty becomes NoContent instead of reaching the JSON reader and ending up in the
            // catch as an error.
            if (response.HasNoContent())
                return new NoContent("Found no elements");

            // A body holding the JSON literal null deserializes to null, which the next check
            // turns into NoContent.
            var results = await response.Content.ReadFromJsonAsync<SimulationDto>();

            if (results is null)
                return new NoContent($"Found no simulation for identifier {identifier}");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            // Broad catch: cancellation, transport and malformed-JSON failures all come back as an
            // error result rather than an exception.
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Same flow as GetSimulation, but with the model action and a SimulationModelDto body.
    /// </summary>
    public async Task<SingleSimulationModelApiResult> GetSimulationModel(string identifier)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModel(identifier))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<SimulationModelDto>();

            if (results is null)
                return new NoContent($"Found no simulation model for identifier {identifier}");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Uses the same GetSimulationModel action as GetSimulationModel; only the IncludeMetaData step
    /// differs, and the body is read as SimulationModelWithEditorDataDto, so the server must answer
    /// that flag with the richer shape.
    /// </summary>
    public async Task<SingleSimulationModelWithMetaDataApiResult> GetSimulationModelWithMetaData(string identifier)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModel(identifier))
            .IncludeMetaData()
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<SimulationModelWithEditorDataDto>();

            if (results is null)
                return new NoContent($"Found no simulation model for identifier {identifier}");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// includeData is forwarded as is to IncludeDisplayData, so false still sends the request and
    /// only changes what the builder adds.
    /// </summary>
    public async Task<SingleSimulationModelDisplayApiResult> GetSimulationModelDisplay(string identifier, bool includeData)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModelDisplay(identifier))
            .IncludeDisplayData(includeData)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            // Unlike the other single-item calls, the null check below is the only guard; there is
            // no extra validation of the returned display.
            var results = await response.Content.ReadFromJsonAsync<SimulationModelDisplayDto>();

            if (results is null)
                return new NoContent($"Found no simulation model for identifier {identifier}");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// List call; an empty list is treated the same as no list.
    /// </summary>
    public async Task<SimulationModelApiResults> GetSimulationModels()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModels)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationModelDto>>();

            // For example, a 200 response whose body is [] gives a list with Count 0, so the
            // caller gets NoContent "Found no simulation models" rather than an empty success.
            if (results is null || results.Count == 0)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Metadata variant of GetSimulationModels, built from the same action plus IncludeMetaData and
    /// read as a list of SimulationModelWithEditorDataDto.
    /// </summary>
    public async Task<SimulationModelWithMetaDataApiResults> GetSimulationModelsWithMetaData()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModels)
            .IncludeMetaData()
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationModelWithEditorDataDto>>();

            if (results is null || results.Count == 0)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// The two flags are applied in order, first the only-with-data filter and then the
    /// display-data switch, before the message is built.
    /// </summary>
    public async Task<SimulationModelDisplayApiResults> GetSimulationModelDisplays(bool onlyItemsWithData, bool includeData)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulationModelDisplays)
            .IncludOnlyItemsWithData(onlyItemsWithData)
            .IncludeDisplayData(includeData)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationModelDisplayDto>>();

            // Only null is rejected here, so a body of [] comes back as a success holding an empty
            // list, not as NoContent as in GetSimulationModels.
            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Returns all simulations; both a null and an empty list give NoContent "Found no
    /// simulations".
    /// </summary>
    public async Task<SimulationApiResults> GetSimulations()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSimulations)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationDto>>();

            if (results is null || results.Count == 0)
                return new NoContent("Found no simulations");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// searchPattern is passed unchanged into the search action; an empty match list becomes
    /// NoContent "No search results" rather than an empty success.
    /// </summary>
    public async Task<SimulationApiResults> SearchSimulations(string searchPattern)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSearchResultsForSimulations(searchPattern))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationDto>>();

            if (results is null || results.Count == 0)
                return new NoContent("No search results");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Model search with the same empty-list handling as SearchSimulations, returning
    /// SimulationModelDto items.
    /// </summary>
    public async Task<SimulationModelApiResults> SearchSimulationModels(string searchPattern)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSearchResultsForModels(searchPattern))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationModelDto>>();

            if (results is null || results.Count == 0)
                return new NoContent("No search results");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }

    /// <summary>
    /// Shares the search action with SearchSimulationModels and adds IncludeMetaData, so both calls
    /// hit the same action and differ only in the flag and the DTO read.
    /// </summary>
    public async Task<SimulationModelWithMetaDataApiResults> SearchSimulationModelsWithMetaData(string searchPattern)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetSearchResultsForModels(searchPattern))
            .IncludeMetaData()
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<SimulationModelWithEditorDataDto>>();

            if (results is null || results.Count == 0)
                return new NoContent("No search results");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }

    }



    /// <summary>
    /// Sends an update request and never reads a body, so there is no NoContent branch and no JSON
    /// parsing.
    /// </summary>
    public async Task<RequestApiResult> UpdateSimulationResources()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.PostUpdateRequest)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            // The successful response is handed to the inherited RequestResult to build the final
            // result.
            return RequestResult(response);
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching resources");
        }
    }

    /// <summary>
    /// Fetches the configuration of one simulation; its catch message differs from the resource
    /// methods above, so errors can be told apart.
    /// </summary>
    public async Task<SimulationConfigurationApiResult> GetConfigurationForSimulation(string identifier)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetConfigurationForSimulation(identifier))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<SimulationConfigurationDto>();

            // Null body gives NoContent; the message text is shared with the model calls, so
            // callers should branch on the result kind, not its text.
            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching simulation configuration");
        }
    }

    /// <summary>
    /// Reads a single ModelConfigurationPropertiesDto for the given model identifier.
    /// </summary>
    public async Task<SingleSimulationModelConfigurationApiResult> GetConfigurationPropertiesForModel(string identifier)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetConfigurationPropertiesForModel(identifier))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<ModelConfigurationPropertiesDto>();

            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching simulation configuration");
        }
    }

    /// <summary>
    /// Returns configuration properties for all models; only a null body is rejected.
    /// </summary>
    public async Task<SimulationModelConfigurationApiResults> GetConfigurationPropertiesForModels()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetConfigurationPropertiesForModels)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<ModelConfigurationPropertiesDto>>();

            // As in GetSimulationModelDisplays, an empty array passes this check and is returned
            // as a success with no items.
            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching simulation configuration");
        }
    }

    /// <summary>
    /// Reads the full ModelConfigurationDto for one model, otherwise the same flow as
    /// GetConfigurationPropertiesForModel.
    /// </summary>
    public async Task<SingleSimulationModelFullConfigurationApiResult> GetFullConfigurationForModel(string identifier)
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetFullConfigurationForModel(identifier))
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<ModelConfigurationDto>();

            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching simulation configuration");
        }
    }

    /// <summary>
    /// List form of GetFullConfigurationForModel; a body of [] yields an empty success, while null
    /// or an empty response yields NoContent.
    /// </summary>
    public async Task<SimulationModelFullConfigurationApiResults> GetFullConfigurationForModels()
    {
        var message = ApiRoute
            .ToController
            .For
            .Resources
            .UsingAction(ResourceAction.GetFullConfigurationForModels)
            .BuildMessage();

        try
        {
            var response = await SendMessage(message, true);

            if (!response.IsSuccessStatusCode)
                return ErrorForUnsuccessfulStatusCode(response);

            if (response.HasNoContent())
                return new NoContent("Found no elements");

            var results = await response.Content.ReadFromJsonAsync<List<ModelConfigurationDto>>();

            if (results is null)
                return new NoContent("Found no simulation models");


            return results.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Error while fetching simulation configurations");
        }
    }
}
