/*
 * Reports one finished simulation run: its outcome, wall-clock start and finish, the simulated
 * time window and optional range values.
 */
namespace TorleLor.Shared.DTO;

public record FinishedSimulationDto(
    Guid ResultId,
    Guid RunnerId,
    Guid SimulationId,
    Guid GroupId,
    GeoCoordinateDto GeoCoordinate,
    bool Success,
    string FailureReason,
    string ConfigurationName,
    DateTime Started,
    DateTime Finished,
    DateTime SimulatedTimeFrom,
    DateTime SimulatedTimeTo,
    Dictionary<string, Dictionary<string, double>> RangeValues = null);
