/*
 * Maps geo coordinates between the client model and the DTO. For null input, each method returns
 * the default simulation longitude and latitude with Guid.Empty as the ID, never null.
 */
using TorleLor.Client.Library.Models;
using TorleLor.Shared.Constants;
using TorleLor.Shared.DTO;

namespace TorleLor.Client.Library.Mapper;

public static class GeoCoordinateMapper
{
    public static GeoCoordinate FromDTO(this GeoCoordinateDto dto)
    {
        if (dto is null) return new GeoCoordinate(Guid.Empty, DefaultConstants.Simulation.Longitude, DefaultConstants.Simulation.Latitude);

        return new GeoCoordinate(dto.ID, dto.Longitude, dto.Latitude);
    }

    public static GeoCoordinateDto ToDto(this GeoCoordinate dto)
    {
        if (dto is null) return new GeoCoordinateDto(Guid.Empty, DefaultConstants.Simulation.Longitude, DefaultConstants.Simulation.Latitude);

        return new GeoCoordinateDto(dto.ID, dto.Longitude, dto.Latitude);
    }
    /// <summary>
    /// The DTO gets Guid.Empty as its ID and keeps only longitude and latitude, so the copy does
    /// not share the source coordinate's identity.
    /// </summary>
    public static GeoCoordinateDto ToCopyDto(this GeoCoordinate dto)
    {
        if (dto is null) return new GeoCoordinateDto(Guid.Empty, DefaultConstants.Simulation.Longitude, DefaultConstants.Simulation.Latitude);

        return new GeoCoordinateDto(Guid.Empty, dto.Longitude, dto.Latitude);
    }
}
