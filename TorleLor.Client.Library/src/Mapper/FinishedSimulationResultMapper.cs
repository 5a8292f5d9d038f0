/*
 * Converts a finished-simulation DTO into the client result model, field by field. Helper methods
 * convert geo coordinates in both directions and pass null through as null.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper;

public static class FinishedSimulationResultMapper
{
    public static FinishedSimulationResult ToResult(this FinishedSimulationDto dto)
    {
        // Range values default to an empty dictionary, so a result never carries null RangeValues.
        // A non-null DTO dictionary is assigned by reference, not copied.
        Dictionary<string, Dictionary<string, double>> rangevalues = new Dictionary<string, Dictionary<string, double>>();
        if (dto.RangeValues != null)
            rangevalues = dto.RangeValues;
        return new FinishedSimulationResult()
        {
            ResultId = dto.ResultId,
            RunnerId = dto.RunnerId,
            SimulationId = dto.SimulationId,
            GroupId = dto.GroupId,
            GeoCoordinate = ToGeoCoordinate(dto.GeoCoordinate),
            Success = dto.Success,
            FailureReason = dto.FailureReason,
            ConfigurationName = dto.ConfigurationName,
            Started = dto.Started,
            Finished = dto.Finished,
            SimulatedTimeFrom = dto.SimulatedTimeFrom,
            SimulatedTimeTo = dto.SimulatedTimeTo,
            RangeValues = rangevalues,
        };
    }

    /// <summary>
    /// Null stays null here. GeoCoordinateMapper.ToDto instead returns a default position for null.
    /// The ID is carried over.
    /// </summary>
    public static GeoCoordinateDto ToGeoCoordinateDTO(GeoCoordinate geoCoordinate)
    {
        if (geoCoordinate is null) return null;

        return new GeoCoordinateDto(geoCoordinate.ID, geoCoordinate.Longitude, geoCoordinate.Latitude);
    }

    /// <summary>
    /// ToResult uses this for the result's coordinate, so a missing DTO coordinate gives a null
    /// GeoCoordinate rather than a default one.
    /// </summary>
    public static GeoCoordinate ToGeoCoordinate(GeoCoordinateDto geoCoordinateDto)
    {
        if (geoCoordinateDto is null) return null;

        return new GeoCoordinate(geoCoordinateDto.ID, geoCoordinateDto.Longitude, geoCoordinateDto.Latitude);
    }
}
