/*
 * Client for the data-source endpoints, which delete, list, fetch and upsert data readers. Each
 * method composes a request from the ApiRoute chain with a DatasourceAction, sends it, and maps
 * the status, an empty body and the deserialized value onto a result type, catching exceptions
 * into error results. The read methods send failed status codes to the inherited
 * HandleFailedRequest, and a response flagged by HasNoContent becomes a NoContent result before
 * any JSON is read. Responses here are read without SerializerOptions, so ReadFromJsonAsync
 * applies its web defaults (camelCase, case-insensitive names) instead of the options used for the
 * upsert body.
 */
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api;
public class DataSourcesApiService : ApiMessageService, IDataSourcesApiService
{
    public DataSourcesApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
    {
        
    }

    public async Task<AuthorizedRequestApiResult> Delete(Guid identifier)
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.DeleteSpecifiedReader(identifier))
            .BuildMessage(); 
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            // Deletes report through AuthorizedRequestResultAsync, while the upsert at the end
            // uses RequestResultAsync.
            return await AuthorizedRequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<AuthorizedRequestApiResult> DeleteAll()
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.DeleteAllReaders)
            .BuildMessage();
        try
        {
            HttpResponseMessage result = await SendMessage(message);
            return await AuthorizedRequestResultAsync(result);
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<DataReaderApiResults> GetAllDataReader()
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.GetAllDataReader)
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
                return ("Found no data readers").AsNoContent();
            }
            List<DataReaderDTO>? collection = await response.Content.ReadFromJsonAsync<List<DataReaderDTO>>();
            // A JSON null and an empty array such as [] both end as NoContent, so a success result
            // always carries at least one reader.
            if (collection == null || collection.Count == 0)
            {
                return ("No datareaders").AsNoContent();
            }

            return collection.AsSuccess();
        }
        catch (Exception ex)
        { 
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<DataReaderWithDataApiResult> GetDataReaderWithData(Guid identifier)
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.GetDataReaderWithData(identifier))
            .BuildMessage();
        try
        {
            // Sent with Client.SendAsync directly instead of SendMessage, which every other call
            // in these services uses.
            HttpResponseMessage response = await Client.SendAsync(message);
            if (!response.IsSuccessStatusCode)
            {
                return (await HandleFailedRequest(response));
            }
            if (response.HasNoContent())
            { 
                // An empty response and a null body are both reported as NoContent naming the
                // identifier, not as an error; the lookup by identifier below does the same.
                return ($"Found no data reader for id '{identifier}'").AsNoContent();
            }
            DataReaderWithDataItemsDTO? datareader = await response.Content.ReadFromJsonAsync<DataReaderWithDataItemsDTO>();
            if (datareader is null) 
                return ($"No datareader for identifier {identifier}").AsNoContent();
            
            return datareader.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<SingleDataReaderApiResult> GetDataReaderByIdentifier(Guid identifier)
    {
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.GetDataReaderByIdentifier(identifier))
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
                return ($"Found no data reader for id '{identifier}'").AsNoContent();
            }
            DataReaderDTO? datareader = await response.Content.ReadFromJsonAsync<DataReaderDTO>();
            // A JSON null body is treated as not found here, whereas the status queries of the
            // control service return an error for it.
            if (datareader is null)
                return ($"No datareader for identifier {identifier}").AsNoContent();

            return datareader.AsSuccess();
        }
        catch (Exception ex)
        {
            return ex.AsError("Failed to read response");
        }
    }

    public async Task<RequestApiResult> UpsertDataReader(DataReaderForCreationDto entry)
    {
        // JsonContent serializes the entry only when the request is written, so a serialization
        // failure surfaces during sending inside the try block and becomes an error result.
        JsonContent content = JsonContent.Create(entry, null, SerializerOptions);
        HttpRequestMessage message = ApiRoute.ToController.For.DataSources.UsingAction(
            DatasourceAction.PostEntryForUpsert)
            .BuildMessage(content);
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
}
