/*
 * Builds the single client-login POST request under the fixed controller string 'auth', passing
 * the method and segment to the ApiAction base.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class AuthAction: ApiAction {
    private AuthAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { }

    protected override string ControllerRoute { get; } = "auth";

    public static AuthAction Login() => new(HttpMethod.Post, "client-login");
}
