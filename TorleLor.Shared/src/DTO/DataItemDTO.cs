/*
 * Holds one dated double value; as a record, two instances are equal when Date and Value match.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record DataItemDTO(
        DateTime Date,
        Double Value
    );
}
