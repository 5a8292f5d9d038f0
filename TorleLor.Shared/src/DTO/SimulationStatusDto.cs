/*
 * Reports a simulation's runner, group, message, configuration and integer status; timeframe,
 * start, runtime and simulation time may be null.
 */
using SiMon_Common.Models;

namespace TorleLor.Shared.DTO;

public record SimulationStatusDto(
    Guid RunnerId, 
    Guid SimulationId,
    Guid GroupId,
    string Message,
    string ConfigurationName, 
    int Status,
    TimeFrame? Timeframe,
    DateTime? StartTime,
    TimeSpan? Runtime,
    DateTime? CurrentSimulationTime);
