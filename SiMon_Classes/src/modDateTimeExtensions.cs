/*
 * Returns true only once upConditionDate is strictly later than startingTime plus time.
 */
using System;

namespace SiMon_Classes
{
    public static class modDateTimeExtensions
    {
        public static bool TimeIsUp(DateTime startingTime, TimeSpan time, DateTime upConditionDate)
		{
			return DateTime.Compare(startingTime + time, upConditionDate) < 0;
		}
	}
}
