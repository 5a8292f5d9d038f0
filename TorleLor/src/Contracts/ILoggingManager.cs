/*
 * Declares the logging surface used across the code: plain and params-formatted overloads for each
 * level, plus Custom variants that also take a logger name.
 */
namespace TorleLor.Contracts;

public interface ILoggingManager
{
	void LogDebug(string message);

	void LogDebug(string message, params object[] args);

	void LogError(string message);

	void LogError(Exception exception, string message);

	/// <summary>
	/// LoggingManagerExtensions.LogError calls this overload, passing the brace-escaped message as
	/// the template and the exception as argument {0}.
	/// </summary>
	void LogError(string message, params object[] args);

	void LogError(Exception exception, string message, params object[] args);

	void LogInfo(string message);

	void LogInfo(string message, params object[] args);

	void LogTrace(string message);

	void LogTrace(string message, params object[] args);

	void LogWarning(string message);

	void LogWarning(string message, params object[] args);

	void LogCustomInfo(string logger, string message);

	void LogCustomWarning(string logger, string message);

	void LogCustomError(string logger, string message);

	void LogCustomTrace(string logger, string message);

	void LogCustomDebug(string logger, string message);
}
