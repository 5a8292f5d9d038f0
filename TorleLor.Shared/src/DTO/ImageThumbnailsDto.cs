/*
 * Wraps a list of image thumbnail DTOs so they travel as one object.
 */
namespace TorleLor.Shared.DTO;

public record ImageThumbnailsDto (List<ImageThumbnailDto> ThumbnailDtos);
