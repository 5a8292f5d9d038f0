/*
 * Holds one metadata entry as a pair of description and value strings.
 */
namespace TorleLor.Shared.DTO;

public record PropertyMetaDataDto(string Description, string Value);
