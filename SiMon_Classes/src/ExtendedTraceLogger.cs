/*
 * Writes log messages to System.Diagnostics.Trace, each prefixed with a system name fixed at
 * construction, in the form "name: message". Info, debug and success messages all go out at
 * information level, warnings at warning level and errors at error level.
 */
namespace SiMon_Classes;

using System;
using System.Diagnostics;

public class ExtendedTraceLogger : IExtendedLogger
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _System;

    /// <summary>
    /// Without a name, every message gets the prefix "Unknown system", e.g. "Unknown system:
    /// started".
    /// </summary>
    public ExtendedTraceLogger() => _System = "Unknown system";

    public ExtendedTraceLogger(string system) => _System = system;

    public string System => _System;

    public void LogInfo(string msg)
    {
        Trace.TraceInformation(string.Format("{0}: {1}", System, msg));
    }

    public void LogError(Exception ex)
    {
        Trace.TraceError(string.Format("{0}: {1}", System, ex));
    }

    public void LogError(string msg, Exception ex)
    {
        // The exception is formatted through its ToString, so the stack trace is included and
        // follows the message after a comma.
        Trace.TraceError(string.Format("{0}: {1}, {2}", System, msg, ex));
    }

    public void LogError(string msg)
    {
        Trace.TraceError(string.Format("{0}: {1}", System, msg));
    }

    public void LogDebug(string msg)
    {
        Trace.TraceInformation(string.Format("{0}: {1}", System, msg));
    }

    public void LogWarning(string msg)
    {
        Trace.TraceWarning(string.Format("{0}: {1}", System, msg));
    }

    public void LogSuccess(string msg)
    {
        Trace.TraceInformation(string.Format("{0}: {1}", System, msg));
    }
}
