using TorleLor.Shared.Results;

namespace TorleLor.Contracts.Clients.Api;

/// <summary>
/// Defines methods for sending feedback via an Api.
/// </summary>
public interface IFeedbackApiService : IApiMessageService
{
	/// <summary>
	/// Sends an email with the feedback header and body.
	/// </summary>
	/// <param name="feedbackHeader">The feedback header.</param>
	/// <param name="feedbackBody">The feedback body.</param>
	/// <returns>The result of the request operation.</returns>
	Task<RequestApiResult> SendFeedback(string feedbackHeader, string feedbackBody);
}
