/*
 * Builds the POST requests of the 'authentication' controller: sign-in, sign-out, sign-out for one
 * user id, token refresh and sign-out-all.
 */
using System.Net.Http;

namespace TorleLor.Client.Library.Services.Api;

public class AuthenticateAction : ApiAction {
    private AuthenticateAction(HttpMethod httpMethod, params string[] routeSegments) : base(httpMethod, routeSegments) { } 

    protected override string ControllerRoute { get; } = "authentication";

    /// <summary>
    /// This property is expression-bodied, so every read returns a new instance.
    /// </summary>
    public static AuthenticateAction SignIn => new(HttpMethod.Post, "sign-in");
    
    public static AuthenticateAction SignOut => new(HttpMethod.Post, "sign-out");
    
    /// <summary>
    /// Adds the id as a second segment after 'sign-out', so this request differs from SignOut only
    /// by that trailing Guid.
    /// </summary>
    public static AuthenticateAction SignOutUsingId(Guid userId)
        => new (HttpMethod.Post, "sign-out", userId.ToString());
    
    public static AuthenticateAction Refresh => new(HttpMethod.Post, "refresh");

    public static AuthenticateAction SignOutAll => new(HttpMethod.Post, "sign-out-all");
}
