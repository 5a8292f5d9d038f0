/*
 * Immutable record that carries an image's display name, file name and raw bytes, with equality by
 * value.
 */
namespace TorleLor.Shared.DTO;

public record ImageDownloadDto(string DisplayName, string FileName, byte[] Bytes);
