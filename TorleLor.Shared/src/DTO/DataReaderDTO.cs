/*
 * Summarises a data reader by its Guid, display name, date span and count of data items.
 */
using System;

namespace TorleLor.Shared.DTO
{
    public record DataReaderDTO(
        Guid Id,
        string DisplayName,
        DateTime FromDate,
        DateTime ToDate,
        int DataItemCount
    );
}
