/*
 * Positional record carrying the input for creating a data reader and its items.
 */
using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO
{
    /// <summary>
    /// Interpolate defaults to false and InterpolationTimeResolution defaults to null when omitted.
    /// </summary>
    public record DataReaderForCreationDto(string Identifier, string DisplayName, DateTime FromDate, DateTime ToDate, List<DataItemForCreationDTO> DataItems, bool? Interpolate = false, InterpolationTimeResolution? InterpolationTimeResolution = null);
}
