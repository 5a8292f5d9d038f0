/*
 * Immutable record with an image's display name, file name and raw bytes, in the same shape as the
 * download record.
 */
namespace TorleLor.Shared.DTO;

public record ImageThumbnailDto(string DisplayName, string FileName, byte[] Bytes);
