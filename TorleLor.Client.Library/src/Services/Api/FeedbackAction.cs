/*
 * Builds the one request of the 'feedback' controller, a POST to 'receive'; SendFeedback creates a
 * new instance on each call.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class FeedbackAction: ApiAction {
    private FeedbackAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "feedback";

    public static FeedbackAction SendFeedback() => new(HttpMethod.Post, "receive");
}
