using System;

namespace Logic.Shared.PhotovoltaicModule
{
    /// <summary>
    /// Sun position and the times of a day at a place on earth.
    /// </summary>
    public interface ISunCalculations
    {
        /// <summary>
        /// Returns the local time of the sunrise on a <paramref name="day"/>.
        /// </summary>
        DateTime Sunrise(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null);

        /// <summary>
        /// Returns the local time of the sunset on a <paramref name="day"/>.
        /// </summary>
        DateTime Sunset(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null);

        /// <summary>
        /// Returns the local time of the solar noon on a <paramref name="day"/>.
        /// </summary>
        DateTime Noon(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null);

        /// <summary>
        /// Returns the height of the sun above the horizon in degrees at a <paramref name="time"/>.
        /// </summary>
        double SunHeight(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null);

        /// <summary>
        /// Returns the direction (azimuth) of the sun in degrees at a <paramref name="time"/>.
        /// </summary>
        double SunDirection(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null);
    }
}
