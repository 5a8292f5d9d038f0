/*
 * Holds the roles the JWT filter requires; Default builds a new, empty instance on every call, so
 * no role list is shared.
 */
using System.Collections.Generic;

namespace Auth.Api.Authorization
{
    public class JwtAuthorizationOptions
    {
        public static JwtAuthorizationOptions Default
        {
            get
            {
                return new JwtAuthorizationOptions();
            }
        }

        public List<string> Roles { get; set; } = new List<string>();
    }
}
