/*
 * Supplies the current time through an interface instead of reading the clock directly.
 */
using System;

namespace SiMon_Common.Interfaces.Services;

public interface ITimeService
{
	DateTime GetCurrentTime();
}
