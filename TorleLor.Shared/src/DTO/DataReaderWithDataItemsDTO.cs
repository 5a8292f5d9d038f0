/*
 * Positional record pairing a data reader's identifier, display name and date range with its
 * items.
 */
namespace TorleLor.Shared.DTO
{
    public record DataReaderWithDataItemsDTO(string Identifier, string DisplayName, DateTime FromDate, DateTime ToDate, List<DataItemDTO> DataItems);
}
