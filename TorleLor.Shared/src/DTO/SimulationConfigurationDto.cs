namespace TorleLor.Shared.DTO;

/// <summary>
/// One stored configuration of a simulation definition: the configured models, the location and the
/// optional run period. Identifier is the configuration's display name; IsDefault marks the
/// definition's default configuration.
/// </summary>
public record SimulationConfigurationDto(
    Guid SimulationID,
    Guid SimulationConfigID,
    string Identifier,
    List<ModelConfigurationDto> Configurations,
    GeoCoordinateDto? GeoCoordinate,
    DateTime? StartDate,
    DateTime? EndDate,
    bool IsDefault);
