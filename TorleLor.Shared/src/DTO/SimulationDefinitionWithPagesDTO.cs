/*
 * Also matches SimulationDefinitionDTO member for member, yet it stays a distinct type for record
 * equality.
 */
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.DTO
{
    public record SimulationDefinitionWithPagesDTO(Guid ID, string Identifier, string Description, ICollection<EditorPageDto> Pages);
}
