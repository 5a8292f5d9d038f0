using System.Security.Claims;

namespace TorleLor.Shared.Web.Extensions
{
    public static class ClaimExtensions
    {
        /// <summary>
        /// Wrapper extension for <see cref="Claim"/> class
        /// </summary>
        public static void Add(this IList<Claim> claims, string claimType, string value)
        {
            // A null value adds no claim, and the call still returns normally.
            if (value == null) return;
            claims.Add(new Claim(claimType, value));
        }
    }
}
