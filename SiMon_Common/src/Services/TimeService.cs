/*
 * Supplies the local system clock time through the ITimeService abstraction.
 */
using System;

using SiMon_Common.Interfaces.Services;

namespace SiMon_Common.Services;

public class TimeService : ITimeService
{
	public DateTime GetCurrentTime()
	{
		return DateTime.Now;
	}
}
