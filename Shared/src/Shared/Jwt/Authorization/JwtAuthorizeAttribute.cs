/*
 * Attributes that attach JwtAuthorizationFilter to controllers or actions with options built from
 * a comma-separated role string; the admin variant requires the ADMIN role.
 */
using Microsoft.AspNetCore.Mvc;

namespace Shared.Jwt.Authorization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class JwtAuthorizeAttribute : TypeFilterAttribute<JwtAuthorizationFilter>
    {
        public JwtAuthorizeAttribute(string Roles = null) 
        {
            var options = new Auth.Api.Authorization.JwtAuthorizationOptions();
            if (!String.IsNullOrWhiteSpace(Roles))
            {
                // Example: " ADMIN, ,Editor " splits to [ADMIN, Editor], because empty entries are
                // dropped and spaces trimmed.
                var roleList = Roles.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                options.Roles.AddRange(roleList);
            }
            // TypeFilterAttribute hands these options to the filter constructor that accepts them
            // and fills ITokenService from the container.
            Arguments = new object[] { options };
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class JwtAuthorizeAdminAttribute : JwtAuthorizeAttribute
    {
        public JwtAuthorizeAdminAttribute() : base("ADMIN")
        {
        }
    }
}
