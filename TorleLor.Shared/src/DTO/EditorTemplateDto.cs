/*
 * Immutable record pairing a template name with a meta-information string.
 */
namespace TorleLor.Shared.DTO;

public record EditorTemplateDto(string  Name, string MetaInformation);
