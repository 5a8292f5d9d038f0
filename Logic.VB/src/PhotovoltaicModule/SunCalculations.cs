/*
 * Computes sun event times and sun positions from a date or time, a longitude, a latitude and a
 * time zone. A date is turned into a Julian day and then a Julian century. From that come the
 * orbital terms: mean longitude, anomaly, eccentricity and obliquity. These give the declination
 * and the equation of time. Noon, sunrise and sunset come out as fractions of a day, which
 * GetDateTime turns back into a DateTime; hour angle, zenith, elevation and azimuth come from a
 * given clock time. No state is shared beyond TimeZoneInfo.Local. Each calculating method catches
 * its own exceptions, logs them through Trace and returns the type's default instead of throwing.
 */
using System;
using Logic.Shared.PhotovoltaicModule;
using System.Diagnostics;

namespace Logic.VB.PhotovoltaicModule
{
    /// <summary>
    /// The class has no fields; each interface member passes its arguments unchanged to the
    /// matching static method, so both entry points give the same results.
    /// </summary>
    public class SunCalculations : ISunCalculations
    {
        ///<inheritdoc/>
        public DateTime Sunrise(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            return GetSunrise(day, longitude, latitude, timezone);
        }

        ///<inheritdoc/>
        public DateTime Sunset(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            return GetSunset(day, longitude, latitude, timezone);
        }

        ///<inheritdoc/>
        public DateTime Noon(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            return GetNoon(day, longitude, latitude, timezone);
        }

        ///<inheritdoc/>
        public double SunHeight(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            return GetSunHeight(time, longitude, latitude, timezone);
        }

        ///<inheritdoc/>
        public double SunDirection(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            return GetSunDirection(time, longitude, latitude, timezone);
        }


        /// <summary>
        /// Returns the local time of the sunrise on a <paramref name="day"/> 
        /// </summary>
        /// <param name="day">The day</param>
        /// <param name="longitude">The longitude of the position</param>
        /// <param name="latitude">The latitude of the position</param>
        /// <param name="timezone">The <see cref="TimeZoneInfo"/> to use for the calculation</param>
        /// <returns>The timestamp for the sunrise</returns>
        public static DateTime GetSunrise(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            // If any step throws, the catch logs it and default(DateTime), 0001-01-01 00:00, is
            // returned, so callers must treat that value as a failed calculation.
            DateTime result = default;
            try
            {
                // The time of day is dropped so the Julian day is taken at midnight; GetDateTime
                // later adds the computed day fraction to this same midnight.
                DateTime targetTime = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
                double jDay = JulianDay(targetTime);
                double jCentury = JulianCentury(jDay);
                // Only the standard offset, in whole hours, goes in here; the daylight saving hour
                // is added afterwards by GetDateTime for the event's own time.
                int tz = CalculateTimeZone(timezone);
                // The result is a fraction of the local standard-time day, for example 0.349,
                // which is about 08:22.
                double st = CalcSunrise(jCentury, longitude, latitude, tz);
                result = GetDateTime(st, targetTime, timezone);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the local time of the sunset on a <paramref name="day"/> 
        /// </summary>
        /// <param name="day">The day</param>
        /// <param name="longitude">The longitude of the position</param>
        /// <param name="latitude">The latitude of the position</param>
        /// <param name="timezone">The <see cref="TimeZoneInfo"/> to use for the calculation</param>
        /// <returns>The timestamp for the sunset</returns>
        public static DateTime GetSunset(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            DateTime result = default;
            try
            {
                DateTime targetTime = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
                double jDay = JulianDay(targetTime);
                double jCentury = JulianCentury(jDay);
                int tz = CalculateTimeZone(timezone);
                double st = CalcSunset(jCentury, longitude, latitude, tz);
                result = GetDateTime(st, targetTime, timezone);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the local time of the solar noon on a <paramref name="day"/> 
        /// </summary>
        /// <param name="day">The day</param>
        /// <param name="longitude">The longitude of the position</param>
        /// <param name="latitude">The latitude of the position</param>
        /// <param name="timezone">The <see cref="TimeZoneInfo"/> to use for the calculation</param>
        /// <returns>The timestamp for the noon</returns>
        public static DateTime GetNoon(DateTime day, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            DateTime result = default;
            try
            {
                DateTime targetTime = new DateTime(day.Year, day.Month, day.Day, 0, 0, 0);
                double jDay = JulianDay(targetTime);
                double jCentury = JulianCentury(jDay);
                int tz = CalculateTimeZone(timezone);
                // Noon needs no latitude, because it depends only on longitude, the equation of
                // time and the offset.
                double st = CalcNoon(jCentury, longitude, tz);
                result = GetDateTime(st, targetTime, timezone);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the sun height at a given local time
        /// </summary>
        /// <param name="time">The local time for the calculation</param>
        /// <param name="longitude">The longitude of the position</param>
        /// <param name="latitude">The latitude of the position</param>
        /// <param name="timezone">The <see cref="TimeZoneInfo"/> to use for the calculation</param>
        /// <returns>The height in degrees</returns>
        public static double GetSunHeight(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            double result = default;
            try
            {
                double jDay = JulianDay(time);
                double jCentury = JulianCentury(jDay);
                // Here the input is a wall-clock time, so the offset must already include the
                // daylight saving hour, unlike the sunrise path. For example, summer time in a
                // zone with base offset +1 gives tz 2.
                int tz = CalculateTimeZone(timezone) + ((timezone ?? TimeZoneInfo.Local).IsDaylightSavingTime(time) ? 1 : 0);
                // The elevation is in degrees with refraction added, and it is negative while the
                // sun is below the horizon.
                result = CorrSolarElevation(time, jCentury, longitude, latitude, tz);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Returns the sun direction at a given local time
        /// </summary>
        /// <param name="time">The local time for the calculation</param>
        /// <param name="longitude">The longitude of the position</param>
        /// <param name="latitude">The latitude of the position</param>
        /// <param name="timezone">The <see cref="TimeZoneInfo"/> to use for the calculation</param>
        /// <returns>The direction in degrees</returns>
        public static double GetSunDirection(DateTime time, double longitude, double latitude, TimeZoneInfo? timezone = null)
        {
            double result = default;
            try
            {
                double jDay = JulianDay(time);
                double jCentury = JulianCentury(jDay);
                // The daylight saving hour is folded into the offset for the same reason as in
                // GetSunHeight.
                int tz = CalculateTimeZone(timezone) + ((timezone ?? TimeZoneInfo.Local).IsDaylightSavingTime(time) ? 1 : 0);
                result = SolarAzimuthAngle(time, jCentury, longitude, latitude, tz);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcSunrise(double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = default;
            try
            {
                double verbJahrWinkel;
                // Sunrise is the noon fraction minus the half-day arc: the hour angle in degrees
                // times 4 minutes per degree, divided by 1440 minutes per day. For example, noon
                // 0.516 with hour angle 60° gives 240 min, or 0.1667, so sunrise is 0.349.
                double noon = CalcNoon(julianCentury, longitude, timezone);
                double stundenWinkel = HourAngleSunrise(julianCentury, latitude);
                verbJahrWinkel = stundenWinkel * 4.0 / 1440.0;
                result = noon - verbJahrWinkel;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcSunriseUTC(double julianCentury, double longitude, double latitude)
        {
            double result = default;
            try
            {
                double verbJahrWinkel;
                // Same arithmetic as CalcSunrise but with CalcNoonUTC, so the fraction is of the
                // UT day and no offset enters.
                double noon = CalcNoonUTC(julianCentury, longitude);
                double stundenWinkel = HourAngleSunrise(julianCentury, latitude);
                verbJahrWinkel = stundenWinkel * 4.0 / 1440.0;
                result = noon - verbJahrWinkel;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcSunset(double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = default;
            try
            {
                double verbJahrWinkel;
                double noon = CalcNoon(julianCentury, longitude, timezone);
                double stundenWinkel = HourAngleSunrise(julianCentury, latitude);
                verbJahrWinkel = stundenWinkel * 4.0 / 1440.0;
                // Sunset adds the same arc that sunrise subtracts, so the two are symmetric about
                // the noon from CalcNoon.
                result = noon + verbJahrWinkel;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcSunsetUTC(double julianCentury, double longitude, double latitude)
        {
            double result = default;
            try
            {
                double verbJahrWinkel;
                double noon = CalcNoonUTC(julianCentury, longitude);
                double stundenWinkel = HourAngleSunrise(julianCentury, latitude);
                verbJahrWinkel = stundenWinkel * 4.0 / 1440.0;
                result = noon + verbJahrWinkel;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcNoon(double julianCentury, double longitude, int timezone)
        {
            double result = default;
            try
            {
                double verbZeit = EquationOfTime(julianCentury);
                // This gives minutes after midnight divided by 1440. Noon is 720; each degree of
                // longitude shifts it by 4 minutes, earlier for positive longitude. The equation
                // of time is subtracted and the offset hours times 60 are added. Example:
                // longitude 10, equation of time −3, tz 1 gives (720 − 40 + 3 + 60) / 1440 =
                // 743/1440 ≈ 0.516, about 12:23. An overflow in checked throws inside the try, and
                // 0 is returned.
                result = (720.0 - 4.0 * longitude - verbZeit + checked(timezone * 60)) / 1440.0;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CalcNoonUTC(double julianCentury, double longitude)
        {
            double result = default;
            try
            {
                double verbZeit = EquationOfTime(julianCentury);
                // Same formula without the offset term, so the fraction is of the UT day.
                result = (720.0 - 4.0 * longitude - verbZeit) / 1440.0;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double SolarAzimuthAngle(DateTime time, double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = 0;
            try
            {
                double stundenwinkel = HourAngle(time, julianCentury, longitude, timezone);
                double senkrechtstandswinkel = SolarZenithAngle(time, julianCentury, longitude, latitude, timezone);
                double sonnenDeklination = SunDecline(julianCentury);
                // A positive hour angle means after solar noon. The two branches map the acos
                // result (0–180) onto the west or the east half of a compass counted clockwise
                // from north. With acos 90, the afternoon gives 270 and the morning gives 540 − 90
                // = 450 % 360 = 90.
                if (stundenwinkel > 0)
                {
                    // Math.Acos returns NaN for arguments outside [-1, 1]. With a zenith angle of
                    // 0 or a latitude of ±90, the denominator here is 0.
                    result = (RadToDegree(Math.Acos(((Math.Sin(DegreeToRad(latitude)) * Math.Cos(DegreeToRad(senkrechtstandswinkel))) - Math.Sin(DegreeToRad(sonnenDeklination))) / (Math.Cos(DegreeToRad(latitude)) * Math.Sin(DegreeToRad(senkrechtstandswinkel))))) + 180.0) % (360.0);
                }
                else
                {
                    result = (540.0 - RadToDegree(Math.Acos(((Math.Sin(DegreeToRad(latitude)) * Math.Cos(DegreeToRad(senkrechtstandswinkel))) - Math.Sin(DegreeToRad(sonnenDeklination))) / (Math.Cos(DegreeToRad(latitude)) * Math.Sin(DegreeToRad(senkrechtstandswinkel)))))) % (360.0);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double CorrSolarElevation(DateTime time, double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = default;
            try
            {
                double höhenWinkel = SolarElevationAngle(time, julianCentury, longitude, latitude, timezone);
                double lichtKrümmung = ApprAtmosphericRefraction(time, julianCentury, longitude, latitude, timezone);
                // Refraction raises the apparent sun, so its correction, already in degrees, is
                // added to the geometric elevation.
                result = (höhenWinkel + lichtKrümmung);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double SolarElevationAngle(DateTime time, double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = default;
            try
            {
                double senkrechtstandswinkel = SolarZenithAngle(time, julianCentury, longitude, latitude, timezone);
                // Elevation is the complement of the zenith angle, so a zenith of 60° gives 30°.
                result = (90.0 - senkrechtstandswinkel);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double ApprAtmosphericRefraction(DateTime time, double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = 0;
            try
            {
                double höhenWinkel = SolarElevationAngle(time, julianCentury, longitude, latitude, timezone);
                // Refraction is computed in arcseconds over four elevation ranges; above 85° it is
                // taken as 0.
                if (höhenWinkel > 85)
                {
                    result = (0);
                }
                else if (höhenWinkel > 5)
                {
                    // At 10°, tan is 0.17633, giving 329.5 − 12.77 + 0.50 ≈ 317.2 arcseconds,
                    // which is 0.0881° after the division below.
                    result = ((58.1 / Math.Tan(DegreeToRad(höhenWinkel))) - (0.07 / Math.Pow(Math.Tan(DegreeToRad(höhenWinkel)), 3)) + (0.000086 / Math.Pow(Math.Tan(DegreeToRad(höhenWinkel)), 5)));
                }
                else if (höhenWinkel > -0.575)
                {
                    // This polynomial covers the near-horizon range; at an elevation of 0 it gives
                    // 1735 arcseconds, or 0.482°.
                    result = (1735.0 + höhenWinkel * (-518.2 + höhenWinkel * (103.4 + höhenWinkel * (-12.79 + höhenWinkel * (0.711)))));
                }
                else
                {
                    // Below −0.575° the tangent is negative, so the result stays positive; at −10°
                    // it is about 117.8 arcseconds.
                    result = (-20.772 / Math.Tan(DegreeToRad(höhenWinkel)));
                }
                // Every branch yields arcseconds, and dividing by 3600 turns them into degrees.
                result = result / 3600.0;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double SolarZenithAngle(DateTime time, double julianCentury, double longitude, double latitude, int timezone)
        {
            double result = 0;
            try
            {
                double sonnenDeklination = SunDecline(julianCentury);
                double stundenwinkel = HourAngle(time, julianCentury, longitude, timezone);
                // The spherical cosine formula gives a zenith angle from 0 to 180. When latitude
                // equals declination and the hour angle is 0, the argument is 1 and the zenith
                // angle is 0.
                result = RadToDegree(Math.Acos(Math.Sin(DegreeToRad(latitude)) * Math.Sin(DegreeToRad(sonnenDeklination)) + Math.Cos(DegreeToRad(latitude)) * Math.Cos(DegreeToRad(sonnenDeklination)) * Math.Cos(DegreeToRad(stundenwinkel))));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double HourAngle(DateTime time, double julianCentury, double longitude, int timezone)
        {
            double result = default;
            try
            {
                double trueSolarTime = TrueSolarTime(time, julianCentury, longitude, timezone);
                // C#'s % keeps the sign of the dividend, so TrueSolarTime can be negative. Both
                // branches map minutes to −180..180 degrees, with 0 at solar noon. Example: 900
                // min gives 225 − 180 = 45°, and −60 min gives −15 + 180 = 165°, the same as 1380
                // min.
                if ((trueSolarTime / 4.0) < 0.0)
                {
                    result = (trueSolarTime / 4.0 + 180);
                }
                else
                {
                    result = (trueSolarTime / 4.0 - 180);
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double TrueSolarTime(DateTime time, double julianCentury, double longitude, int timezone)
        {
            double result = default;
            try
            {
                double verbZeit = EquationOfTime(julianCentury);
                double uhrzeit = CalculateDayTime(time);
                // Minutes of true solar time are the clock minutes, plus the equation of time,
                // plus 4 × longitude, minus the offset × 60, taken mod 1440. Example: 12:00,
                // longitude 10, equation of time −3, tz 1 gives 720 − 3 + 40 − 60 = 697, an hour
                // angle of −5.75°.
                result = (uhrzeit * 1440.0 + verbZeit + 4 * longitude - checked(60 * timezone)) % 1440.0;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        private static double CalculateDayTime(DateTime time)
        {
            double result = default;
            try
            {
                // Milliseconds are ignored. For example, 18:30:00 gives 0.75 + 0.020833 = 0.770833
                // of a day.
                double stunde = (double)(time.Hour) / 24;
                double minute = (double)(time.Minute) / 60 / 24;
                double sekunde = (double)(time.Second) / 60 / 60 / 24;
                result = (stunde + minute + sekunde);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double HourAngleSunrise(double julianCentury, double latitude)
        {
            double result = default;
            try
            {
                double deklination = SunDecline(julianCentury);
                // 90.833 is the zenith angle at which sunrise and sunset are counted. With
                // latitude 0 and declination 0 the result is acos(cos 90.833°) = 90.833°. When the
                // argument leaves [-1, 1], Math.Acos returns NaN, which carries into the sunrise
                // and sunset fractions.
                result = RadToDegree(Math.Acos((Math.Cos(DegreeToRad(90.833)) / (Math.Cos(DegreeToRad(latitude)) * Math.Cos(DegreeToRad(deklination)))) - Math.Tan(DegreeToRad(latitude)) * Math.Tan(DegreeToRad(deklination))));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// The declination of the sun at a given time
        /// </summary>
        /// <param name="julianCentury"></param>
        /// <returns></returns>
        public static double SunDecline(double julianCentury)
        {
            double result = default;
            try
            {
                double schiefe = ObliqCorr(julianCentury); //Gl. 22
                double sonnenlänge = SunApparentLongitude(julianCentury); //Gl. 21
                // A sun longitude of 90° gives a declination equal to the obliquity, about 23.44°;
                // a longitude of 0 gives 0.
                result = RadToDegree(Math.Asin(Math.Sin(DegreeToRad(schiefe)) * Math.Sin(DegreeToRad(sonnenlänge))));//Gl. 23
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// The apparent longitude of the sun at a given time
        /// </summary>
        /// <param name="julianCentury"></param>
        /// <returns></returns>
        public static double SunApparentLongitude(double julianCentury)
        {
            double result = default;
            try
            {
                double wahreLänge = SunTrueLongitude(julianCentury); //Gl. 18
                // Uses the same 125.04 − 1934.136·T angle as ObliqCorr; the result is in degrees
                // and is not reduced to 0–360.
                result = wahreLänge - 0.00569 - 0.00478 * Math.Sin(DegreeToRad(125.04 - 1934.136 * julianCentury));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double SunTrueLongitude(double julianCentury) //True Longitude
        {
            double result = default;
            try
            {
                double meanLong = GeomMeanLongSun(julianCentury); //Gl. 15
                double gleichung = SunEquationOfCenter(julianCentury); // Gl. 19
                // Adds the equation of center, at most about 1.92°, to the mean longitude reduced
                // by GeomMeanLongSun.
                result = (meanLong + gleichung);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double SunEquationOfCenter(double julianCentury)
        {
            double result = default;
            try
            {
                double meanAnom = GeomMeanAnomSun(julianCentury);
                // A series in sin M, sin 2M and sin 3M whose coefficients are already in degrees,
                // so no conversion follows.
                result = (Math.Sin(DegreeToRad(meanAnom)) * (1.914602 - julianCentury * (0.004817 + 0.000014 * julianCentury))
                + Math.Sin(DegreeToRad(2 * meanAnom)) * (0.019993 - 0.000101 * julianCentury)
                + Math.Sin(DegreeToRad(3 * meanAnom)) * (0.000289));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double EquationOfTime(double julianCentury)
        {
            double result = default;
            try
            {
                // Lp is tan² of half the corrected obliquity; ObliqCorr is evaluated twice with
                // the same argument.
                double Lp = (Math.Tan(DegreeToRad(ObliqCorr(julianCentury) / 2)) * Math.Tan(DegreeToRad(ObliqCorr(julianCentury) / 2)));
                double Ep = EccentEarthOrbit(julianCentury);
                double ML = GeomMeanLongSun(julianCentury);
                double M = GeomMeanAnomSun(julianCentury);
                // RadToDegree gives degrees, and the factor 4 turns them into minutes of time, the
                // unit that CalcNoon and TrueSolarTime add to minute values.
                result = 4 * RadToDegree(Lp * Math.Sin(2 * DegreeToRad(ML)) - 2 * Ep * Math.Sin(DegreeToRad(M)) + 4 * Ep * Lp * Math.Sin(DegreeToRad(M)) * Math.Cos(2 * DegreeToRad(ML)) - (0.5) * Lp * Lp * Math.Sin(4 * DegreeToRad(ML)) - (1.25) * Ep * Ep * Math.Sin(2 * DegreeToRad(M)));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double GeomMeanLongSun(double julianCentury)
        {
            double result = default;
            try
            {
                // The % keeps the sign of the dividend, so before the epoch (negative T) the value
                // can be negative. For example, T = −0.1 gives −79.61, which sin and cos handle
                // the same as 280.39.
                result = (280.46646 + julianCentury * (36000.76983 + julianCentury * 0.0003032)) % 360;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double GeomMeanAnomSun(double julianCentury)
        {
            double result = default;
            try
            {
                // Not reduced mod 360; it is only used inside sines, where that makes no
                // difference.
                result = 357.52911 + julianCentury * (35999.05029 - 0.0001537 * julianCentury);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double ObliqCorr(double julianCentury)
        {
            double result = default;
            try
            {
                double eps = MeanObliqEcliptic(julianCentury);
                result = (eps + 0.00256 * Math.Cos(DegreeToRad(125.04 - 1934.136 * julianCentury)));
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double MeanObliqEcliptic(double julianCentury)
        {
            double result = default;
            try
            {
                // At T = 0 this is 23°26′21.448″, or 23.4393°.
                result = 23 + (26 + ((21.448 - julianCentury * (46.815 + julianCentury * (0.00059 - julianCentury * (0.001813))))) / 60) / 60;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double EccentEarthOrbit(double julianCentury)
        {
            double result = default;
            try
            {
                // About 0.0167 at T = 0, and it falls slowly as T grows.
                result = 0.016708634 - julianCentury * (0.000042037 + 0.0000001267 * julianCentury);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static int CalculateTimeZone(TimeZoneInfo? timezone)
        {
            int result = default;
            try
            {
                // BaseUtcOffset excludes daylight saving, and .Hours keeps only the whole-hour
                // part, so +05:30 gives 5 and −03:30 gives −3.
                if (timezone is null)
                    result = TimeZoneInfo.Local.BaseUtcOffset.Hours;
                else
                    result = timezone.BaseUtcOffset.Hours;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double JulianCentury(double julianDay)
        {
            double result = default;
            try
            {
                // Days since JD 2451545.0, in units of 36525 days, so 2000-01-01 12:00 gives 0.
                result = ((julianDay) - 2451545.0) / 36525;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double JulianDay(int year, int month, int day, double hour, double minute, double second, int timezone = 0)
        {
            double result = default;
            try
            {
                // January and February count as months 13 and 14 of the previous year, so the leap
                // day falls at the end of the counted year.
                if (month <= 2)
                {
                    year -= 1;
                    month += 12;
                }
                double A = Math.Floor((double)year / 100);
                // This is the Gregorian correction. For 2000-01-01 the shifted year is 1999, so A
                // = 19 and B = 2 − 19 + 4 = −13.
                double B = 2 - A + Math.Floor(A / 4);
                // For 2000-01-01 12:00, C = 2452653 + 428 + 1 − 13 − 1524.5 = 2451544.5; D = 0.5,
                // so the result is 2451545.0.
                double C = Math.Floor(365.25 * (year + 4716)) + Math.Floor(30.6001 * (month + 1)) + day + B - 1524.5;
                double D = (hour) / 24.0 + (minute) / 60.0 / 24.0 + (second) / 60.0 / 60.0 / 24.0;
                // Subtracting the offset hours turns a local time into UT. Every call in this
                // class passes the default 0, so inputs are taken as given.
                result = C + D - timezone / 24.0;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        public static double JulianDay(DateTime td, int timezone = 0)
        {
            // Kind is not read, and milliseconds are dropped.
            return JulianDay(td.Year, td.Month, td.Day, td.Hour, td.Minute, td.Second, timezone);
        }

        public static double DegreeToRad(double degrees)
        {
            return Math.PI * degrees / (180.0);
        }

        public static double RadToDegree(double radians)
        {
            return 180.0 * radians / Math.PI;
        }

        public static DateTime GetDateTime(double time, DateTime day, TimeZoneInfo? timezone = null)
        {
            double result = default;
            try
            {
                // A null zone falls back to the local zone, matching CalculateTimeZone.
                timezone = timezone is null ? TimeZoneInfo.Local : timezone;
                double JD = JulianDay(day);
                // The check runs against the time of day given by time on that date, so a switch
                // to or from daylight saving earlier that same day is seen.
                double mins = timezone.IsDaylightSavingTime(day.AddDays(time)) ? 60.0 : 0; //Adjust DST (dependend of date in year)
                // 60 minutes is 1/24, or about 0.04167, of a day.
                double dstDayFraction = mins / 60.0 / 24.0;
                // For 2000-01-01 with sunrise fraction 0.349 and no daylight saving, this is
                // 2451544.5 + 0.349 = 2451544.849.
                result = (JD) + (time) + dstDayFraction;
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            // If the try fails, result stays 0. JD 0 lies before DateTime.MinValue, so AddSeconds
            // throws in the callee and its catch returns default(DateTime).
            return JulianTimeToUnixDateTime(result);
        }

        private static DateTime JulianTimeToUnixDateTime(double julianDate)
        {
            DateTime result = default;
            try
            {
                // 2440587.5 is the Julian day of 1970-01-01 00:00, and a day has 86400 s. For
                // example, 2440588.0 gives 43200 s, which is 12:00.
                double secondsSinceUnixEpoch = (julianDate - 2440587.5) * 86400;
                // DateTime.UnixEpoch has Kind Utc, and AddSeconds keeps it, whatever zone the
                // clock value came from.
                result = DateTime.UnixEpoch;
                result = result.AddSeconds(secondsSinceUnixEpoch);
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            return result;
        }

        private static void LogInfo(string info)
        {
            Trace.TraceInformation(info);
        }

        private static void LogError(Exception ex)
        {
            // Every caught exception ends up here as its full text via Trace.TraceError; it is
            // seen only where a trace listener is set up.
            Trace.TraceError(ex.ToString());
        }
    }
}
