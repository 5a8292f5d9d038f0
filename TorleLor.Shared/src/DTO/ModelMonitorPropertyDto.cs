/*
 * Names one monitorable property and its type; monitor settings and metadata default to null.
 */
using SiMon_Common.DataStructures;

namespace TorleLor.Shared.DTO;

public record ModelMonitorPropertyDto(string PropertyName, SerializableType Type,
    PropertyMonitorSettingDto MonitorSettings = null, List<PropertyMetaDataDto> MetaData = null);
