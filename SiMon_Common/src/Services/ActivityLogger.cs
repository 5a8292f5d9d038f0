/*
 * Adapts IExtendedLogger calls onto an IActivityLogService. Each level maps to one
 * MessagePriority, errors share MessagePriority.Exception, and every call passes true as the third
 * argument.
 */
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using System;

namespace SiMon_Common.Services
{
    public class ActivityLogger : IExtendedLogger
    {
        private readonly IActivityLogService _ActivityLogService;

        public ActivityLogger(IActivityLogService activityLogService)
        {
            _ActivityLogService = activityLogService;
        }

        public void LogDebug(string msg)
        {
            _ActivityLogService.AddToActivityLog(msg, MessagePriority.Debug, true);
        }
        public void LogError(Exception ex)
        {
            // Exception.ToString includes the type, message, inner exceptions and stack trace, so
            // the full trace is logged.
            _ActivityLogService.AddToActivityLog($"Exception: {ex.ToString()}", MessagePriority.Exception, true);
        }

        public void LogError(string msg)
        {
            // A null message is logged as an empty string. The other string overloads pass msg
            // through unchanged.
            _ActivityLogService.AddToActivityLog(msg ?? "", MessagePriority.Exception, true);
        }

        public void LogError(string msg, Exception ex)
        {
            // A null msg gives ": " followed by the exception text, because interpolation formats
            // null as empty.
            _ActivityLogService.AddToActivityLog($"{msg}: {ex}", MessagePriority.Exception, true);
        }

        public void LogInfo(string msg)
        {
            _ActivityLogService.AddToActivityLog(msg, MessagePriority.Information, true);
        }

        public void LogWarning(string msg)
        {
            _ActivityLogService.AddToActivityLog(msg, MessagePriority.Warning, true);
        }
        public void LogSuccess(string msg)
        {
            _ActivityLogService.AddToActivityLog(msg, MessagePriority.Success, true);
        }
    }
}
