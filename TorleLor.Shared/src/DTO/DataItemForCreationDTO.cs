/*
 * Has the same Date and Value shape as DataItemDTO, but is a distinct type, so neither converts to
 * the other implicitly.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record DataItemForCreationDTO(
        DateTime Date,
        Double Value
    );
}
