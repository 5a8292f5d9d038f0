/*
 * Registers JWT bearer authentication as the default scheme, taking the signing key from the
 * environment and the issuer and audience from the Jwt configuration section, then adds the
 * authorization filter and the token service to the container.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using Shared.Jwt.Authorization;
using System;
using System.Text;

namespace Shared.Extensions
{
    public static class BearerServiceExtensions
    {
        public static IServiceCollection AddBearerAuthentication(this IServiceCollection serviceCollection, IConfiguration configuration)
        {
            var jwtSection = configuration.GetSection("Jwt");

            // The key is read from the environment, not from configuration; a missing or blank
            // value throws at registration time, before any request is served.
            var secret = Environment.GetEnvironmentVariable("API_JWTKEY");
            if (String.IsNullOrWhiteSpace(secret))
                throw new InvalidOperationException("Jwt secret needs to be configured");

            serviceCollection.AddAuthentication(options =>
            {
                options.DefaultAuthenticateScheme = "Bearer";
                options.DefaultChallengeScheme = "Bearer";
            }).AddJwtBearer(options =>
            {
                options.SaveToken = true;
                // With ClockSkew at zero, a token is rejected the moment its lifetime ends,
                // instead of after the handler's default grace period.
                options.TokenValidationParameters = new()
                {
                    ValidateAudience = true,
                    ValidateIssuer = true,
                    ValidateIssuerSigningKey = true,
                    ValidateLifetime = true,
                    ClockSkew = TimeSpan.Zero,
                    ValidAudience = jwtSection["ValidAudience"],
                    ValidIssuer = jwtSection["ValidIssuer"],
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(secret))
                };
            });

            // The filter is registered as a scoped IAsyncAuthorizationFilter and needs
            // ITokenService, which the next call registers.
            serviceCollection.AddScoped<IAsyncAuthorizationFilter, JwtAuthorizationFilter>();
            serviceCollection.AddTokenService();
            return serviceCollection;
        }
    }
}
