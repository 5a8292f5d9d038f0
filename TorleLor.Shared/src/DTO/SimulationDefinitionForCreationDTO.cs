/*
 * Input for creating a simulation definition: it has no ID or pages, but it adds start and end
 * dates.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record SimulationDefinitionForCreationDTO(string Identifier, string Description, DateTime StartDate, DateTime EndDate);
}
