namespace TorleLor.Shared.DTO;

/// <summary>
///     Represents all simulations and their status.
/// </summary>
/// <param name="Items">Simulations and their status.</param>

public record AllSimulationStatusDto(List<SimulationStatusDto> Items);
