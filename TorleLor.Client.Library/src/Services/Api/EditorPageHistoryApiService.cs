/*
 * Client calls to the page-history controller. Each method builds a request with the ApiRoute
 * fluent builder, sends it through the base class's SendMessage, and returns the response as a
 * result value rather than throwing. The two readers check the status first, so any failed status
 * goes to HandleFailedRequest. A successful response with no body, or whose JSON body deserializes
 * to null, becomes NoContent. Any exception from sending or reading, including malformed JSON, is
 * caught and returned as an error result.
 */
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using ReturnValues = SiMon_Common.ReturnValues;
using SiMon_Common.ReturnValues;
using SiMon_Common.Extensions;
using TorleLor.Shared.Results;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api
{
    public class EditorPageHistoryApiService : ApiMessageService, IEditorPageHistoryApiService
    {
        public EditorPageHistoryApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }

        public async Task<FullPageHistoryApiResult> GetFullHistoryForEditorPage(Guid editorPageId)
        {
            // The page id is carried in the action route; this request sends no query data and no
            // body.
            var message = ApiRoute.ToController
                .For.PageHistory
                .UsingAction(PageHistoryAction.GetFullHistory(editorPageId))
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                if (response.HasNoContent())
                    return new ReturnValues.NoContent("Found no history");

                // A body of literal JSON null deserializes to null here, so the next check reports
                // NoContent instead of a success wrapping null.
                var result = await response.Content.ReadFromJsonAsync<Shared.DTO.EditorPageHistoryDto>();

                if (result is null)
                    return new ReturnValues.NoContent("No history");

                return result.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }

        public async Task<PaginatedPageHistoryApiResult> GetPaginatedHistoryItems(Guid editorPageId, int pageNumber, int pageSize)
        {
            // pageNumber goes into the route, while pageSize travels as query data; for a pageSize
            // of 20 the query carries pageSize=20.
            var message = ApiRoute.ToController
                .For.PageHistory
                .UsingAction(PageHistoryAction.GetPagedHistory(editorPageId, pageNumber))
                .AppendQueryData(new Dictionary<string, string>()
                {
                    { "pageSize", pageSize.ToString() },
                })
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                if (response.HasNoContent())
                    return new ReturnValues.NoContent("Found no history");

                var result = await response.Content.ReadFromJsonAsync<Shared.Utility.PaginatedResult<Shared.DTO.EditorPageHistoryItemDto>>();

                if (result is null)
                    return new ReturnValues.NoContent("No history");

                return result.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }

        public async Task<RequestApiResult> UpsertPageHistory(Shared.DTO.AddHistoryElementsForEditorPageDto dto)
        {
            // The DTO is serialized with the base class's SerializerOptions before the builder
            // attaches it as the request's JSON content.
            var content = JsonContent.Create(dto, options: SerializerOptions);

            var message = ApiRoute.ToController
                .For.PageHistory
                .UsingAction(PageHistoryAction.AddHistory)
                .AddJsonContent(content)
                .BuildMessage();

            try
            {
                var response = await SendMessage(message);
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }
                
                // A successful reply may have no body, which goes to RequestResultAsync; only when
                // a body is present is its text read and passed to RequestResultWithContent.
                if(response.HasNoContent())
                    return await RequestResultAsync(response);

                var resultContent = await response.Content.ReadAsStringAsync();
                return RequestResultWithContent(response, resultContent);
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }
    }
}
