/*
 * Pairs a definition Guid with a configuration identifier string for creating an empty
 * configuration.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record CreateEmptyConfigurationForDefinitionDto(
        Guid DefinitionId,
        string ConfigurationIdentifier
    );
}
