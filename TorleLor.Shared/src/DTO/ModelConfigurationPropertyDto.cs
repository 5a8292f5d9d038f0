/*
 * Record holding one named configuration property and its type; value, metadata and settings
 * default to null.
 */
using SiMon_Common.DataStructures;

namespace TorleLor.Shared.DTO;

public record ModelConfigurationPropertyDto(
    string PropertyName, 
    SerializableType Type, 
    object? Value = default,
    List<PropertyMetaDataDto>? MetaData = default,
    ModelConfigurationPropertySettingDto? Settings = default);
