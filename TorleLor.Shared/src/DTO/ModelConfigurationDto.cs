/*
 * Carries one model configuration: its identifiers, its display name, and its configuration and
 * monitor property sets.
 */
namespace TorleLor.Shared.DTO
{
    /// <summary>
    /// When omitted, IsDefault is false and IsModifiable is true.
    /// </summary>
    public record ModelConfigurationDto(
        Guid ModelID,
        Guid ModelConfigID,
        string ModelIdentifier,
        string ModelDisplayName,
        ModelConfigurationPropertiesDto ConfigurationProperties,
        ModelMonitorPropertiesDto MonitorProperties,
        bool IsDefault = false,
        bool IsModifiable = true
    );
}
