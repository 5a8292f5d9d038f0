namespace SiMon_Common.Interfaces;

/// <summary>
/// Marks a service that has to clean up when the application shuts down.
/// </summary>
public interface ICleanUpOnShutdown;
