/*
 * Carries an image's width, height, extension and compressed binary data as a string.
 */
namespace TorleLor.Shared.DTO;

public record ImageDataDto(double Width, double Height, string Extension, string CompressedImageBinaryData);
