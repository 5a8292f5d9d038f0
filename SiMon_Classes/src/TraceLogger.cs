/*
 * Writes messages to System.Diagnostics.Trace as "name: message", using a system name fixed at
 * construction or "Unknown system" by default.
 */
namespace SiMon_Classes;

using System;
using System.Diagnostics;

public class TraceLogger : ILogger
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string _System;

    public TraceLogger() => _System = "Unknown system";

    public TraceLogger(string system) => _System = system;

    public string System => _System;

    public void LogInfo(string msg)
    {
        Trace.TraceInformation(string.Format("{0}: {1}", System, msg));
    }

    public void LogError(Exception ex)
    {
        Trace.TraceError(string.Format("{0}: {1}", System, ex));
    }

    /// <summary>
    /// Debug messages go out at information level, just like LogInfo, so Trace listeners cannot
    /// tell the two apart.
    /// </summary>
    public void LogDebug(string msg)
    {
        Trace.TraceInformation(string.Format("{0}: {1}", System, msg));
    }
}
