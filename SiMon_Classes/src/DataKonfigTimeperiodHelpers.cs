/*
 * Maps a time period setting to the start of its interval and to its length. CutDate rounds a
 * timestamp down in place to the start of the period it falls in, dropping finer fields and
 * resetting the kind to Unspecified. GetTimespanDiff returns how long one period lasts, and a
 * caller-supplied table takes precedence over the built-in values.
 */
using System;
using System.Collections.Generic;

namespace SiMon_Classes
{

    public class DataKonfigTimeperiodHelpers
    {
        public DataKonfigTimeperiodHelpers()
        {
        }

        /// <summary>
        /// Rounds _Datum down through the ref parameter rather than returning a value. A period
        /// with no case here, such as NoTimePeriod, leaves the date untouched, kind included. Every
        /// branch builds a new DateTime with DateTimeKind.Unspecified, so a Utc or Local input
        /// loses its kind.
        /// </summary>
        public static void CutDate(DataKonfigTimeperiod timePeriod, ref DateTime _Datum)
        {
            switch (timePeriod)
            {
                case DataKonfigTimeperiod.Minutes15:
                    {
                        var minute = _Datum.Minute;

                        // The four ranges cover minutes 0 to 59 without gaps, so exactly one
                        // branch runs; for example 10:37 falls in 30 to 44 and becomes 10:30:00.
                        if (minute >= 0 && minute <= 14)
                        {
                            _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, 0, 0, DateTimeKind.Unspecified);
                        }
                        else if (minute >= 15 && minute <= 29)
                        {
                            _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, 15, 0, DateTimeKind.Unspecified);
                        }
                        else if (minute >= 30 && minute <= 44)
                        {
                            _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, 30, 0, DateTimeKind.Unspecified);
                        }
                        else if (minute >= 45 && minute <= 59)
                        {
                            _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, 45, 0, DateTimeKind.Unspecified);
                        }
                    }

                    break;

                case DataKonfigTimeperiod.Hour:
                    // Truncates to the full hour, e.g. 10:37:12 becomes 10:00:00; milliseconds are
                    // dropped here and in every branch because these constructors leave them at
                    // zero.
                    _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, 0, 0, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Day:
                    _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, 0, 0, 0, 0, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Month:
                    _Datum = new DateTime(_Datum.Year, _Datum.Month, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Year:
                    _Datum = new DateTime(_Datum.Year, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Minute:
                    _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, _Datum.Minute, 0, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Second:
                    _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, _Datum.Minute, _Datum.Second, DateTimeKind.Unspecified);
                    break;

                case DataKonfigTimeperiod.Minutes5:
                    {
                        // Integer division floors to a multiple of five: minute 37 gives 37 / 5 =
                        // 7, times 5 = 35, so 10:37 becomes 10:35.
                        var minute = _Datum.Minute / 5 * 5;
                        _Datum = new DateTime(_Datum.Year, _Datum.Month, _Datum.Day, _Datum.Hour, minute, 0, DateTimeKind.Unspecified);
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns the length of one period. A matching entry in _overrides wins over every
        /// built-in value, while a null dictionary or a missing key falls through to the switch. An
        /// unhandled period throws NotImplementedException rather than returning a zero span.
        /// </summary>
        public static TimeSpan GetTimespanDiff(DataKonfigTimeperiod _timeperiod, Dictionary<DataKonfigTimeperiod, TimeSpan> _overrides = null)
        {
            var overrideValue = new TimeSpan();

            if (_overrides != null)
            {
                if (_overrides.TryGetValue(_timeperiod, out overrideValue))
                {
                    return overrideValue;
                }
            }

            TimeSpan result = new TimeSpan();

            switch (_timeperiod)
            {
                case DataKonfigTimeperiod.Day:
                    result = new TimeSpan(1, 0, 0, 0);
                    break;

                // NoTimePeriod is treated like Second and yields one second.
                case DataKonfigTimeperiod.NoTimePeriod:
                    result = new TimeSpan(0, 0, 1);
                    break;

                case DataKonfigTimeperiod.Minutes15:
                    result = new TimeSpan(0, 15, 0);
                    break;

                case DataKonfigTimeperiod.Hour:
                    result = new TimeSpan(1, 0, 0);
                    break;

                case DataKonfigTimeperiod.Month:
                    // Month and year lengths are measured from the current calendar position, so
                    // the result varies with DateTime.Now: a 30-day month gives 30 days, and a
                    // February in a leap year gives 29.
                    var thisMonthStart = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0, DateTimeKind.Unspecified);
                    var nextMonthStart = thisMonthStart.AddMonths(1);
                    result = nextMonthStart - thisMonthStart;
                    break;

                case DataKonfigTimeperiod.Year:
                    // Likewise gives 365 or 366 days depending on the current year.
                    var thisYearStart = new DateTime(DateTime.Now.Year, 1, 1, 0, 0, 0, DateTimeKind.Unspecified);
                    var nextYearStart = thisYearStart.AddYears(1);
                    result = nextYearStart - thisYearStart;
                    break;

                case DataKonfigTimeperiod.Minute:
                    result = new TimeSpan(0, 1, 0);
                    break;

                case DataKonfigTimeperiod.Second:
                    result = new TimeSpan(0, 0, 1);
                    break;

                case DataKonfigTimeperiod.Minutes5:
                    result = new TimeSpan(0, 5, 0);
                    break;

                default:
                    // Immer mit aktualisieren
                    throw new NotImplementedException($"No Value of {nameof(DataKonfigTimeperiod)} is set for {_timeperiod}");
            }

            return result;
        }
    }
}
