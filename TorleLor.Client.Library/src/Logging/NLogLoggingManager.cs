/*
 * Forwards every ILoggingManager call to NLog, so filtering and targets come from the global
 * LogManager configuration, such as the console fallback set up by AddLoggingManager. The level
 * methods write to one shared logger, while the Custom methods look up a logger by the name passed
 * in, so NLog rules can route those messages separately.
 */
using NLog;
using TorleLor.Contracts;

namespace TorleLor.Logging;

/// <summary>
/// Writes through NLog's LogManager. The plain methods use this class's logger, the Custom methods
/// the logger with the given name.
/// </summary>
public class NLogLoggingManager : ILoggingManager
{
    /// <summary>
    /// Named after this class, so plain messages carry this logger name and not the caller's;
    /// static, so all instances share it.
    /// </summary>
    private static readonly Logger _Logger = LogManager.GetCurrentClassLogger();

    public void LogDebug(string message) => _Logger.Debug(message);

    /// <summary>
    /// NLog formats the message as a template and fills its placeholders from args.
    /// </summary>
    public void LogDebug(string message, params object[] args) => _Logger.Debug(message, args);

    public void LogError(string message) => _Logger.Error(message);

    public void LogError(Exception exception, string message) => _Logger.Error(exception, message);

    public void LogError(string message, params object[] args) => _Logger.Error(message, args);

    public void LogError(Exception exception, string message, params object[] args) => _Logger.Error(exception, message, args);

    public void LogInfo(string message) => _Logger.Info(message);

    public void LogInfo(string message, params object[] args) => _Logger.Info(message, args);

    public void LogTrace(string message) => _Logger.Trace(message);

    public void LogTrace(string message, params object[] args) => _Logger.Trace(message, args);

    public void LogWarning(string message) => _Logger.Warn(message);

    public void LogWarning(string message, params object[] args) => _Logger.Warn(message, args);

    /// <summary>
    /// The logger is looked up by name on each call; NLog returns its cached logger when a name
    /// repeats.
    /// </summary>
    public void LogCustomInfo(string logger, string message) => LogManager.GetLogger(logger).Info(message);

    public void LogCustomWarning(string logger, string message) => LogManager.GetLogger(logger).Warn(message);

    public void LogCustomError(string logger, string message) => LogManager.GetLogger(logger).Error(message);

    public void LogCustomTrace(string logger, string message) => LogManager.GetLogger(logger).Trace(message);

    public void LogCustomDebug(string logger, string message) => LogManager.GetLogger(logger).Debug(message);
}
