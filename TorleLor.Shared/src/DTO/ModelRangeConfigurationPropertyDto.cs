/*
 * Record holding a named property with optional start and end values; StepValue defaults to 1,
 * UseRanged to false, and the other optional members to null.
 */
using SiMon_Common.DataStructures;

namespace TorleLor.Shared.DTO;

public record ModelRangeConfigurationPropertyDto(
    string PropertyName,
    SerializableType Type, 
    object? StartValue = default, 
    object? EndValue = default,
    double StepValue = 1,
    bool UseRanged = false,
    List<PropertyMetaDataDto>? MetaData = default,
    ModelConfigurationPropertySettingDto? Settings = default);
