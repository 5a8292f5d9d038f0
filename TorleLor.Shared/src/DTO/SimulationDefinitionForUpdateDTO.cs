/*
 * Same members as SimulationDefinitionDTO, but as a separate record type an instance never equals
 * one of that type.
 */
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.DTO
{
    public record SimulationDefinitionForUpdateDTO(Guid ID, string Identifier, string Description, ICollection<EditorPageDto> Pages);
}
