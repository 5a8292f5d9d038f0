/*
 * Bundles a simulation's start and end times with its configuration.
 */
namespace TorleLor.Shared.DTO;

public record SimulationArgumentsDto(DateTime StartTime, DateTime EndTime, SimulationConfigurationDto Configuration);
