/*
 * Wraps the HTTP calls for model configurations and returns result values in place of throwing.
 * Each method builds a request from ApiRoute and a ModelConfigAction, then sends it through the
 * inherited SendMessage. The two read methods share one flow. A failed status goes to
 * HandleFailedRequest, and an empty body or an empty JSON list becomes NoContent. Otherwise the
 * list is wrapped as success. Upsert and both deletes pass the raw response to RequestResultAsync,
 * and exceptions raised while sending or reading are caught and returned as errors.
 */
using TorleLor.Client.Library.Extensions;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;
using System.Net.Http.Json;
using OneOf.Types;
using TorleLor.Client.Library.Models;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;

namespace TorleLor.Client.Library.Services.Api
{
    public class ModelConfigApiService : ApiMessageService, IModelConfigApiService
    {
        /// <summary>
        /// Both dependencies go straight to the base class, which holds the client and user info
        /// that SendMessage relies on.
        /// </summary>
        public ModelConfigApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo)
        {

        }

        public async Task<ModelConfigsApiResult> GetConfigsForAllModels()
        {
            var message = ApiRoute.ToController.For.ModelConfigs.UsingAction(ModelConfigAction.GetAll()).BuildMessage();
            try
            {
                var response = await SendMessage(message);
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                // Checked before deserializing, so a response flagged by HasNoContent returns
                // NoContent without trying to read any JSON.
                if (response.HasNoContent()) return new NoContent("Found no elements");

                var dtoCollection = await response.Content.ReadFromJsonAsync<List<ModelConfigurationDto>>();
                // A JSON null or an empty array such as [] is reported like a missing body, so a
                // success result always carries at least one element.
                if (dtoCollection == null || dtoCollection.Count == 0) return new NoContent("Found no elements");

                return dtoCollection.AsSuccess();
            }
            catch (Exception ex)
            {
                // This covers failures from sending and from deserializing, such as malformed
                // JSON. The message is built before the try, so exceptions thrown while building
                // it reach the caller.
                return ex.AsError("Failed to read response");
            }
        }



        /// <summary>
        /// Same flow as GetConfigsForAllModels, except that the route carries the model id.
        /// </summary>
        public async Task<ModelConfigsApiResult> GetConfigsForModel(Guid id)
        {
            var message = ApiRoute.ToController.For.ModelConfigs.UsingAction(ModelConfigAction.GetAllForModelId(id)).BuildMessage();
            try
            {
                var response = await SendMessage(message);
                if (!response.IsSuccessStatusCode)
                {
                    return await HandleFailedRequest(response);
                }

                if (response.HasNoContent()) return new NoContent("Found no elements");

                var dtoCollection = await response.Content.ReadFromJsonAsync<List<ModelConfigurationDto>>();
                if (dtoCollection == null || dtoCollection.Count == 0) return new NoContent("Found no elements");

                return dtoCollection.AsSuccess();
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }

        public async Task<RequestApiResult> Upsert(ModelConfigurationDto dto)
        {
            // The media type is passed as null, so JsonContent falls back to its default
            // application/json type, and the inherited SerializerOptions control the JSON shape.
            var content = JsonContent.Create(dto, null, SerializerOptions);
            var message = ApiRoute.ToController.For.ModelConfigs.UsingAction(ModelConfigAction.Upsert()).BuildMessage(content);
            try
            {
                var result = await SendMessage(message);
                // No body is parsed here, and RequestResultAsync alone decides between success and
                // failure.
                return await RequestResultAsync(result);
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }

        /// <summary>
        /// Deletes ModelConfigurationDto
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async Task<RequestApiResult> Delete(Guid id)
        {
            var message = ApiRoute.ToController.For.ModelConfigs.UsingAction(ModelConfigAction.Delete(id)).BuildMessage();
            try
            {
                var result = await SendMessage(message);
                return await RequestResultAsync(result);
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }

        /// <summary>
        /// Unlike Delete, the id here names a model, and a single request covers all of that
        /// model's configurations.
        /// </summary>
        public async Task<RequestApiResult> DeleteAllModelTemplatesForModelID(Guid id)
        {
            var message = ApiRoute.ToController.For.ModelConfigs.UsingAction(ModelConfigAction.DeleteAllForModelId(id)).BuildMessage();
            try
            {
                var result = await SendMessage(message);
                return await RequestResultAsync(result);
            }
            catch (Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }
    }
}
