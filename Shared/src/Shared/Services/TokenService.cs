using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Shared.Contracts;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Shared.Services
{
    /// <summary>
    /// Creates and validates the API's JWT access tokens and creates refresh tokens. Signing key,
    /// issuer and audience are the ones AddBearerAuthentication validates with: the key from the
    /// API_JWTKEY environment variable, issuer and audience from the "Jwt" configuration section.
    /// The lifetimes come from "Jwt:AccessTokenExpiryInMinutes" and "Jwt:RefreshTokenExpiryInDays".
    /// </summary>
    public class TokenService : ITokenService
    {
        private const double _DefaultAccessTokenExpiryInMinutes = 30;
        private const double _DefaultRefreshTokenExpiryInDays = 7;

        private readonly IConfigurationSection _JwtSection;
        private readonly SymmetricSecurityKey _SigningKey;

        public TokenService(IConfiguration configuration)
        {
            _JwtSection = configuration.GetSection("Jwt");

            var secret = Environment.GetEnvironmentVariable("API_JWTKEY");
            if (String.IsNullOrWhiteSpace(secret))
                throw new InvalidOperationException("Jwt secret needs to be configured");

            _SigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret));
        }

        /// <summary>
        /// A random 64-byte value as Base64; it carries no claims and is checked by comparison only.
        /// </summary>
        public string GenerateRefreshToken()
        {
            return Convert.ToBase64String(RandomNumberGenerator.GetBytes(64));
        }

        public double GetAccessTokenExpiryInMinutes()
        {
            return _JwtSection.GetValue<double?>("AccessTokenExpiryInMinutes") ?? _DefaultAccessTokenExpiryInMinutes;
        }

        /// <summary>
        /// Checks signature, issuer and audience but not the lifetime, so the claims of an expired
        /// access token can be read when it is refreshed.
        /// </summary>
        public ClaimsPrincipal GetPrincipalFromExpiredToken(string? token)
        {
            var parameters = GetValidationParameters();
            parameters.ValidateLifetime = false;

            return new JwtSecurityTokenHandler().ValidateToken(token, parameters, out _);
        }

        public double GetRefreshTokenExpiryInDays()
        {
            return _JwtSection.GetValue<double?>("RefreshTokenExpiryInDays") ?? _DefaultRefreshTokenExpiryInDays;
        }

        /// <summary>
        /// An access token holding the given claims, valid from now for GetAccessTokenExpiryInMinutes.
        /// Write it with JwtSecurityTokenHandler.WriteToken; its ValidTo is the expiration in UTC.
        /// </summary>
        public JwtSecurityToken GetToken(List<Claim> claims)
        {
            return new JwtSecurityToken(
                issuer: _JwtSection["ValidIssuer"],
                audience: _JwtSection["ValidAudience"],
                claims: claims,
                expires: DateTime.UtcNow.AddMinutes(GetAccessTokenExpiryInMinutes()),
                signingCredentials: new SigningCredentials(_SigningKey, SecurityAlgorithms.HmacSha256));
        }

        public async Task<ClaimsPrincipal> ValidateToken(string token)
        {
            var result = await new JwtSecurityTokenHandler().ValidateTokenAsync(token, GetValidationParameters());
            if (!result.IsValid)
                throw result.Exception;

            return new ClaimsPrincipal(result.ClaimsIdentity);
        }

        // The same settings as the JwtBearer validation in AddBearerAuthentication.
        private TokenValidationParameters GetValidationParameters()
        {
            return new TokenValidationParameters
            {
                ValidateAudience = true,
                ValidateIssuer = true,
                ValidateIssuerSigningKey = true,
                ValidateLifetime = true,
                ClockSkew = TimeSpan.Zero,
                ValidAudience = _JwtSection["ValidAudience"],
                ValidIssuer = _JwtSection["ValidIssuer"],
                IssuerSigningKey = _SigningKey
            };
        }
    }
}
