using System;
using System.Diagnostics;

namespace SiMon_Classes
{
	/// <summary>
	/// Logging for the static helpers of this library, which have no logger of their own.
	/// </summary>
	public static class modLogWrapperClasses
	{
		public static void LogError(Exception ex)
		{
			Trace.TraceError(ex.ToString());
		}
	}
}
