/*
 * Wraps a message, priority and timestamp in a clsDateString and reports it. A null progress is
 * ignored, and the default timestamp, DateTime.MinValue from DateTimeConstant(0), is replaced by
 * the current time.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace SiMon_Classes
{
	public static class modProgressExtensions
	{
		public static void Report(this IProgress<clsDateString> progress, string message, [Optional, DefaultParameterValue(MessagePriority.Default)] MessagePriority priority, [Optional, DateTimeConstant(0)] DateTime timestamp)
		{
			if (progress is null)
			{
				return;
			}

			if (DateTime.Compare(timestamp, DateTime.MinValue) == 0)
			{
				timestamp = DateTime.Now;
			}

			var report = new clsDateString(message, timestamp, priority);
			progress.Report(report);
		}
	}
}
