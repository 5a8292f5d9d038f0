using TorleLor.Shared.Enums;

namespace TorleLor.Shared.DTO;

/// <summary>
/// Data Transfer Object (DTO) for settings of a configuration property.
/// </summary>
/// <see cref="ModelConfigurationPropertyDto"/>
public class ModelConfigurationPropertySettingDto
{
    /// <summary>
    /// The type of configuration property.
    /// </summary>
    /// <see cref="ModelConfigurationPropertyType"/>
    public ModelConfigurationPropertyType PropertyType { get; set; }
}
