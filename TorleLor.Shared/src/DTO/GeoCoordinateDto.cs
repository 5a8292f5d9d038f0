/*
 * Pairs an identifier with a longitude and latitude as one immutable value.
 */
namespace TorleLor.Shared.DTO;

public record GeoCoordinateDto(Guid ID, double Longitude, double Latitude);
