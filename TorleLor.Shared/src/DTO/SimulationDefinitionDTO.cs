/*
 * Positional record holding a simulation definition's ID, identifier, description and editor
 * pages; record equality compares Pages by reference, not by contents.
 */
using System;
using System.Collections.Generic;

namespace TorleLor.Shared.DTO;

public record SimulationDefinitionDTO(Guid ID, string Identifier, string Description, ICollection<EditorPageDto> Pages);
