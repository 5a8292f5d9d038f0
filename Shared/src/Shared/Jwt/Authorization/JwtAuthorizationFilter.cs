/*
 * Authorization filter that reads a bearer token from the Authorization header and validates it
 * through ITokenService. It stores the caller's name identifier and role claims in
 * HttpContext.Items, and demands at least one role when the options list any. Each failure sets a
 * 401 result; leaving Result unset lets the request continue.
 */
using Auth.Api.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Shared.Contracts;
using Shared.Services;
using System.Security.Claims;

namespace Shared.Jwt.Authorization
{
    public class JwtAuthorizationFilter : IAsyncAuthorizationFilter
    {
        private readonly ITokenService _TokenService;
        private readonly JwtAuthorizationOptions _Options;

        public JwtAuthorizationFilter(ITokenService tokenService)
        {
            _TokenService = tokenService;
            _Options = JwtAuthorizationOptions.Default;
        }

        public JwtAuthorizationFilter(ITokenService tokenService, JwtAuthorizationOptions options)
        {
            _TokenService = tokenService;
            _Options = options;
        }

        public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
        {
            var authHeader = context.HttpContext.Request.Headers.Authorization;
            // Removes the "Bearer " prefix; a missing header gives an empty string, which goes to
            // the 401 branch below.
            var token = authHeader.ToString().Replace("Bearer ", "");

            if (!String.IsNullOrEmpty(token))
            {
                try
                {
                    ClaimsPrincipal claimsPrincipal = await _TokenService.ValidateToken(token);
                    var username = claimsPrincipal.FindFirst(ClaimTypes.NameIdentifier)?.Value;
                    var roles = claimsPrincipal.FindAll(ClaimTypes.Role);

                    context.HttpContext.Items["Username"] = username;
                    context.HttpContext.Items["Roles"] = roles;

                    // Roles are checked only when the options list some, so an empty list accepts
                    // any valid token. Example: options [ADMIN, EDITOR] and a token with role
                    // editor passes, because matching ignores case.
                    if (_Options.Roles.Count > 0 && !ClaimsContainsRequiredRole(roles))
                    {
                        context.Result = new UnauthorizedResult();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception from validation or claim reading ends in the same 401, with no
                    // detail of the exception in the response.
                    context.Result = new UnauthorizedResult();
                }
            }
            else
            {
                context.Result = new UnauthorizedResult();
            }
        }

        private bool ClaimsContainsRequiredRole(IEnumerable<Claim> claims)
        {
            foreach (var requiredRole in _Options.Roles)
            {
                if (claims.Any(x => x.Value.Equals(requiredRole, StringComparison.InvariantCultureIgnoreCase)))
                    return true;
            }
            return false;
        }
    }
}
