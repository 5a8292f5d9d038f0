/*
 * Pairs a simulation definition with its configuration DTOs; both must be supplied at creation and
 * cannot be reassigned afterwards.
 */
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Models;

public record DefinitionAndConfigurations
{
    /// <summary>
    /// Contains information about a simulation definition.
    /// </summary>
    public required SimulationInfo SimulationDefinition { get; init; }
    /// <summary>
    /// A collection of configurations for the respective simulation.
    /// </summary>
    public required List<SimulationConfigurationDto> Configs { get; init; }
}
