/*
 * Exercises the ITokenService that AddBearerAuthentication registers. Access tokens must
 * round-trip their claims and expiry and pass the API's JwtBearer handler. Tampered, expired,
 * wrongly signed and wrongly addressed tokens must be refused, while expired tokens can still
 * yield a principal when their signature holds. Refresh tokens must be random and outlive access
 * tokens. Bad tokens are built by hand with AuthTestHost.ForgeToken, or by editing an issued
 * token's payload.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Shared.Contracts;
using static TorleLor.Tests.Auth.AuthTestHost;

namespace TorleLor.Tests.Auth;

public class TokenServiceTests
{
    [Fact]
    public async Task AccessToken_ValidatesWithItsClaimsAndExpiry()
    {
        using var scope = CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ITokenService>();

        var token = service.GetToken(UserClaims("ADMIN"));
        var principal = await service.ValidateToken(new JwtSecurityTokenHandler().WriteToken(token));

        Assert.Equal("user-1", principal.FindFirst(ClaimTypes.NameIdentifier)?.Value);
        Assert.Equal("ADMIN", principal.FindFirst(ClaimTypes.Role)?.Value);
        Assert.Equal("3", principal.FindFirst(ClaimTypes.System)?.Value);
        var expected = DateTime.UtcNow.AddMinutes(service.GetAccessTokenExpiryInMinutes());
        // The expected time is taken after the token is issued, and the exp claim keeps only whole
        // seconds, so ValidTo may sit a little before it; the window allows 5 seconds early and 1
        // second late.
        Assert.InRange(token.ValidTo, expected.AddSeconds(-5), expected.AddSeconds(1));
    }

    // The API's JwtBearer authentication must accept what the token service issues.
    [Fact]
    public async Task AccessToken_PassesTheBearerAuthentication()
    {
        using var scope = CreateScope();
        var http = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
        http.Request.Headers.Authorization = "Bearer " + IssueToken(scope.ServiceProvider);

        // With no scheme named, AuthenticateAsync uses the default scheme that
        // AddBearerAuthentication set.
        var result = await http.AuthenticateAsync();

        // The failure message, if any, becomes the assertion message, so a refusal shows its
        // reason.
        Assert.True(result.Succeeded, result.Failure?.Message);
        Assert.Equal("user-1", result.Principal!.FindFirst(ClaimTypes.NameIdentifier)?.Value);
    }

    [Theory]
    [InlineData("tampered")]
    [InlineData("expired")]
    [InlineData("wrong key")]
    [InlineData("wrong audience")]
    public async Task ValidateToken_RefusesBadTokens(string fault)
    {
        using var scope = CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ITokenService>();
        var token = fault switch
        {
            "tampered" => Tamper(IssueToken(scope.ServiceProvider)),
            "expired" => ForgeToken(Key, DateTime.UtcNow.AddMinutes(-1)),
            "wrong key" => ForgeToken(Key.Replace('a', 'b'), DateTime.UtcNow.AddMinutes(10)),
            _ => ForgeToken(Key, DateTime.UtcNow.AddMinutes(10), "other-client")
        };

        // ThrowsAnyAsync also accepts subclasses, such as the distinct exceptions for expiry, a
        // bad signature or a bad audience.
        await Assert.ThrowsAnyAsync<SecurityTokenException>(() => service.ValidateToken(token));
    }

    [Fact]
    public void ExpiredTokenPrincipal_IgnoresLifetimeButNotSignature()
    {
        using var scope = CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ITokenService>();

        // This token expired a minute ago, yet it still yields a principal, because this path
        // skips the lifetime check.
        var principal = service.GetPrincipalFromExpiredToken(ForgeToken(Key, DateTime.UtcNow.AddMinutes(-1)));

        Assert.Equal("user-1", principal.FindFirst(ClaimTypes.NameIdentifier)?.Value);
        Assert.ThrowsAny<SecurityTokenException>(() =>
            service.GetPrincipalFromExpiredToken(ForgeToken(Key.Replace('a', 'b'), DateTime.UtcNow.AddMinutes(-1))));
    }

    [Fact]
    public void RefreshToken_IsRandomAndLongLived()
    {
        using var scope = CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<ITokenService>();

        var first = service.GenerateRefreshToken();

        // The refresh token is the base64 form of 64 bytes.
        Assert.Equal(64, Convert.FromBase64String(first).Length);
        Assert.NotEqual(first, service.GenerateRefreshToken());
        // Refresh lifetime is compared in minutes: days × 24 × 60 must exceed the access lifetime.
        Assert.True(service.GetRefreshTokenExpiryInDays() * 24 * 60 > service.GetAccessTokenExpiryInMinutes());
    }

    // Changes the user in the payload and keeps the original signature.
    private static string Tamper(string token)
    {
        // A compact JWT has three dot-separated parts: header, payload and signature.
        var parts = token.Split('.');
        var payload = Base64UrlEncoder.Decode(parts[1]).Replace("user-1", "user-2");
        // The edited payload is re-encoded in base64url, and the old header and signature are kept
        // unchanged.
        return $"{parts[0]}.{Base64UrlEncoder.Encode(payload)}.{parts[2]}";
    }
}
