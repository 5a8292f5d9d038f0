namespace SiMon_Classes;

/// <summary>
/// Simple interface to log information for the application.
/// </summary>
public interface ILogger
{
	/// <summary>
	/// Logs information.
	/// </summary>
	/// <param name="msg">The message to log.</param>
	void LogInfo(string msg);
	/// <summary>
	/// Logs a caught exception.
	/// </summary>
	/// <param name="ex">The caught exception object.</param>
	void LogError(Exception ex);
	/// <summary>
	/// Logs debug information. This only works when compiled with debug configuration.
	/// </summary>
	/// <param name="msg">The debug message.</param>
	void LogDebug(string msg);
}

public interface IExtendedLogger : ILogger
{
	/// <summary>
	/// Logs an exception with an additional context message.
	/// </summary>
	/// <param name="msg">The custom message (context).</param>
	/// <param name="ex">The caught exception.</param>
	void LogError(string msg, Exception ex);
	/// <summary>
	/// Logs an error message that does not use an exception object.
	/// </summary>
	/// <param name="msg"></param>
	void LogError(string msg);
	/// <summary>
	/// Logs a warning - a more abstract message.
	/// </summary>
	/// <param name="msg">The warning text.</param>
	void LogWarning(string msg);
	/// <summary>
	/// Logs a success - important method or process version.
	/// </summary>
	/// <param name="msg"></param>
	void LogSuccess(string msg);
}
