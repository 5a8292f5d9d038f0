/*
 * Pairs a model's ID with its property list; range properties stay null unless passed.
 */
namespace TorleLor.Shared.DTO
{
    public record ModelConfigurationPropertiesDto(Guid ModelID, List<ModelConfigurationPropertyDto> ConfigurationProperties, List<ModelRangeConfigurationPropertyDto>? RangeConfigurationProperties = null) { }
}
