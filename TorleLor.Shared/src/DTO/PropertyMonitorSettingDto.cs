using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO;

/// <summary>
/// Data transfer object for setting the different settings when the monitoring will occur
/// </summary>
/// <param name="MonitorPropertyChanged">If the change in a value for this model property should be monitored in real-time</param>
/// <param name="MonitorTimeBased">If the value for this model property should be monitored in an interval</param>
/// <param name="TimeBasedResolution">The resolution for time-based monitoring</param>
/// <param name="MonitorInterval">The monitoring occur in HH:MM:SS interval</param>
/// <param name="MonitorSimulationResult">If the property value should be monitoring after the simulation has been completed</param>
public record PropertyMonitorSettingDto(bool MonitorPropertyChanged, bool MonitorTimeBased
   , TimeBasedTriggerType TimeBasedResolution, TimeSpan MonitorInterval,
   bool MonitorSimulationResult);
