/*
 * Registers TokenService as the scoped ITokenService, so one instance serves each request scope;
 * returns the collection for chaining.
 */
using Microsoft.Extensions.DependencyInjection;
using Shared.Contracts;
using Shared.Services;

namespace Shared.Extensions
{
    public static class TokenServiceExtensions
    {
        public static IServiceCollection AddTokenService(this IServiceCollection serviceCollection)
        {
            serviceCollection.AddScoped<ITokenService, TokenService>();
            return serviceCollection;
        }
    }
}
