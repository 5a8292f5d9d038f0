/*
 * Contract for building and checking JWTs: signing claims into a token, issuing refresh tokens,
 * reading claims from expired tokens, validating tokens asynchronously, and exposing the two
 * configured lifetimes.
 */
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Shared.Contracts
{
    public interface ITokenService
    {
        string GenerateRefreshToken();
        double GetAccessTokenExpiryInMinutes();
        ClaimsPrincipal GetPrincipalFromExpiredToken(string? token);
        double GetRefreshTokenExpiryInDays();
        JwtSecurityToken GetToken(List<Claim> claims);
        Task<ClaimsPrincipal> ValidateToken(string token);
    }
}
