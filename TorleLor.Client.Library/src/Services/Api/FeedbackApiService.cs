/*
 * Sends user feedback as a JSON FeedbackDto to the feedback controller and reports the outcome as
 * a RequestApiResult.
 */
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using SiMon_Common.ReturnValues;
using TorleLor.Shared.Results;
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Services.Api
{
    public class FeedbackApiService : ApiMessageService, IFeedbackApiService
    {
        public FeedbackApiService(HttpClient client, ClientUserInfo userInfo) : base(client, userInfo) { }

        public async Task<RequestApiResult> SendFeedback(string feedbackHeader, string feedbackBody)
        {
            var dto = new FeedbackDto(feedbackHeader, feedbackBody);
            var content = JsonContent.Create(dto, options: SerializerOptions);

            var message = ApiRoute.ToController
                .For.Feedback
                .UsingAction(FeedbackAction.SendFeedback())
                .BuildMessage(content);
            
            try
            {
                // There is no status check here: every response, success or failure, goes to
                // RequestResultAsync, and only a thrown exception becomes the error result.
                var result = await SendMessage(message);
                return await RequestResultAsync(result);
            }
            catch(Exception ex)
            {
                return ex.AsError("Failed to read response");
            }
        }
    }
}
