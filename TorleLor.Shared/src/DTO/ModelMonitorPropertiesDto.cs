/*
 * Groups the monitored properties of one model under that model's identifier.
 */
namespace TorleLor.Shared.DTO;

public record ModelMonitorPropertiesDto(Guid ModelID, List<ModelMonitorPropertyDto> MonitorProperties);
