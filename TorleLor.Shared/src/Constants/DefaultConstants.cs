/*
 * Default simulation settings: an execution priority, a UTC start and end time one month apart,
 * and a default position given as longitude and latitude in decimal degrees.
 */
using System;

namespace TorleLor.Shared.Constants;

/// <summary>
///     Global constants that have one default but can be overridden 
/// </summary>
public static class DefaultConstants
{
    #region General

    public static class Simulation
    {
        public static readonly int ExecutionPriority = 9999;
        public static DateTime StartTime { get; } = new(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static DateTime EndTime { get; } = new(2024, 2, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly double Longitude = 11.074308336245046;
        public static readonly double Latitude = 48.876632931537124;
    }

    #endregion
}
