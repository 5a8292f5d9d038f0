/*
 * Builds a service scope with the API's bearer authentication set up from a fixed key, issuer and
 * audience, and gives the auth tests shared helpers. These cover a test user's claims, tokens
 * issued by the registered ITokenService, and tokens signed by hand with any key, expiry or
 * audience. A further helper builds an MVC authorization filter context that carries a chosen
 * Authorization header. CreateScope comes first, because IssueToken and FilterContext take their
 * services from that scope.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Shared.Contracts;
using Shared.Extensions;

namespace TorleLor.Tests.Auth;

/// <summary>
/// The API's authentication as AddBearerAuthentication registers it, with a fixed test key, issuer
/// and audience.
/// </summary>
internal static class AuthTestHost
{
    /// <summary>
    /// ForgeToken signs with the UTF-8 bytes of whatever key it gets, so passing this constant
    /// gives a token the scope's services should accept.
    /// </summary>
    public const string Key = "a-test-signing-key-of-well-over-thirty-two-bytes-0123456789";
    public const string Issuer = "test-api";
    public const string Audience = "test-client";

    public static IServiceScope CreateScope()
    {
        // Environment variables are process-wide, so this value stays set for every later test in
        // the same test process.
        Environment.SetEnvironmentVariable("API_JWTKEY", Key);
        var config = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Jwt:ValidIssuer"] = Issuer,
                ["Jwt:ValidAudience"] = Audience
            })
            .Build();

        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<IConfiguration>(config);
        // The tests resolve ITokenService, IAsyncAuthorizationFilter and the default
        // authentication handler from what this call registers.
        services.AddBearerAuthentication(config);
        return services.BuildServiceProvider().CreateScope();
    }

    /// <summary>
    /// The NameIdentifier value "user-1" is what the filter tests expect to find under
    /// HttpContext.Items["Username"].
    /// </summary>
    public static List<Claim> UserClaims(string role) =>
    [
        new(ClaimTypes.NameIdentifier, "user-1"),
        new(ClaimTypes.Role, role),
        new(ClaimTypes.System, "3")
    ];

    /// <summary>
    /// The token service returns a JwtSecurityToken object, and the handler serialises it to the
    /// compact header.payload.signature string that a Bearer header carries.
    /// </summary>
    public static string IssueToken(IServiceProvider services, string role = "USER")
    {
        var token = services.GetRequiredService<ITokenService>().GetToken(UserClaims(role));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    /// <summary>A token made outside the token service, with the given key, lifetime and audience.</summary>
    public static string ForgeToken(string key, DateTime expires, string audience = Audience)
    {
        // The token is valid from 30 minutes before the expiry up to the expiry. With expiry now
        // minus 1 minute, its window is now-31 to now-1 and it is already expired; with now plus
        // 10 minutes it is current.
        var token = new JwtSecurityToken(Issuer, audience, UserClaims("ADMIN"), expires.AddMinutes(-30), expires,
            new SigningCredentials(new SymmetricSecurityKey(Encoding.UTF8.GetBytes(key)), SecurityAlgorithms.HmacSha256));
        return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public static AuthorizationFilterContext FilterContext(IServiceProvider services, string? authorizationHeader)
    {
        var http = new DefaultHttpContext { RequestServices = services };
        if (authorizationHeader != null)
            http.Request.Headers.Authorization = authorizationHeader;

        // Passing a null header leaves the request with no Authorization header at all; the filter
        // list is empty.
        return new AuthorizationFilterContext(new ActionContext(http, new RouteData(), new ActionDescriptor()), []);
    }
}
