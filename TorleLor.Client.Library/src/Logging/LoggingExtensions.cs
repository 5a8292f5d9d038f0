using Microsoft.Extensions.DependencyInjection;
using NLog;
using TorleLor.Contracts;

namespace TorleLor.Logging.Extensions;

public static class LoggingExtensions
{
    /// <summary>
    /// Registers the NLog logging manager. When no NLog configuration has been loaded (no config
    /// file found), messages from Info upwards go to the console.
    /// </summary>
    public static IServiceCollection AddLoggingManager(this IServiceCollection services)
    {
        if (LogManager.Configuration is null)
            LogManager.Setup().LoadConfiguration(builder => builder.ForLogger().FilterMinLevel(LogLevel.Info).WriteToConsole());

        services.AddSingleton<ILoggingManager, NLogLoggingManager>();
        return services;
    }
}
