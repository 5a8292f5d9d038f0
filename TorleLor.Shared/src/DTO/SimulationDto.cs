/*
 * Immutable summary of one simulation (ID, name, description and IsDynamic flag), compared by
 * value across all four members.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record SimulationDto(Guid SimulationId, string Name, string Description, bool IsDynamic);
}
