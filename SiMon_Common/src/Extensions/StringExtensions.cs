/*
 * Small string helpers: classifying lines of text files, normalising file extensions and wrapping
 * a message as a NoContent result.
 */
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// The character that starts a comment line.
    /// </summary>
    public const char CommentCharacter = '#';

    /// <summary>
    /// True when the line starts with '#'. Leading whitespace is not skipped, so callers trim
    /// first.
    /// </summary>
    public static bool IsComment(this string line) => line.StartsWith(CommentCharacter);

    /// <summary>
    /// True for null, empty or whitespace-only lines.
    /// </summary>
    public static bool IsEmptyLine(this string? line) => string.IsNullOrWhiteSpace(line);

    /// <summary>
    /// Trimmed, lower case and with a single leading dot, so "CSV", ".csv" and " .Csv" all give
    /// ".csv". An empty input stays empty.
    /// </summary>
    public static string ToNormalisedFileExtension(this string extension)
    {
        var normalised = extension.Trim().TrimStart('.').ToLowerInvariant();

        return normalised.Length == 0 ? string.Empty : "." + normalised;
    }

    /// <summary>
    /// Wraps the message as a <see cref="NoContent"/> result.
    /// </summary>
    public static NoContent AsNoContent(this string message) => new(message);
}
