using System.IdentityModel.Tokens.Jwt;
using System.Net.Http;
using System.Security.Claims;

using CommunityToolkit.Mvvm.Messaging;

using Microsoft.Extensions.DependencyInjection;

using SiMon_Common.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services.Api;
using TorleLor.Shared.Results;

namespace TorleLor.WPF.Utility;

public static class AppStartupUtility
{
    #region Application Startup and Shutdown
    /// <summary>
    /// Sends a pre-shutdown message to the messenger to indicate that the application is about to shut down.
    /// This allows services to clean up resources before the application exits.
    /// </summary>
    public static void PreShutdownApp(IServiceProvider provider)
    {
        var messenger = provider?.GetService<IMessenger>();
        if (messenger == null) return;

        messenger.Send(new AppPreShutdownMessage());
    }

    /// <summary>
    /// Forces the application to shut down immediately.
    /// This method should be used with caution, as it does not allow for a graceful shutdown.
    /// </summary>
    public static void ShutdownApp() => Environment.Exit(0);

    /// <summary>
    /// Register default messages to interaction with the user
    /// </summary>
    public static void RegisterGlobalMessages(object recipient, IMessenger messenger)
    {
        // Application shutdown
        messenger.Register<AppShutdownMessage>(recipient, (r, e) => ShutdownApp());
    }
    #endregion

    #region Settings and Connection
    /// <summary>
    /// Logs in through the gateway with a fresh ClientUserInfo; the result is null when the service
    /// returns none.
    /// </summary>
    public static async Task<ApiSubNrResults?> SendApiSubNrRequest(string user, string password, HttpClient gatewayClient)
    {
        var service = new AuthApiService(gatewayClient, new ClientUserInfo());
        return await service.Login(user, password);
    }

    /// <summary>
    /// Builds the default settings: the help file path, the API URL and the API port.
    /// </summary>
    public static Dictionary<string, string?> GetDefaultSettings(string defaultUrl, string defaultPort)
    {
        return new Dictionary<string, string?>
        {
            { "Paths:HelpFiles", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "EnergyBuilder", "client", "help")},
            { "api:url", defaultUrl },
            { "api:port", defaultPort }
        };
    }

    /// <summary>
    /// Reads the claim without validating the signature or lifetime; returns null if the text is
    /// not a JWT or the claim is absent.
    /// </summary>
    public static int? GetIntegerFromToken(string stream, string claimType)
    {
        var handler = new JwtSecurityTokenHandler();
        // ReadToken throws on text that is not a well-formed token.
        var jsonToken = handler.ReadToken(stream);

        if (jsonToken is not JwtSecurityToken jwtSecurityToken) return null;

        #region Access specific claims
        var claim = jwtSecurityToken.Claims.FirstOrDefault(claim => claim.Type == claimType);
        if (claim == null) return null;
        #endregion

        // int.Parse throws on a non-numeric claim value, so only the missing cases above come back
        // as null.
        return int.Parse(claim.Value);
    }
    #endregion
}
