/*
 * Result of writing a validation log, built either from a file path and content or through the
 * empty Failure instance.
 */
using System.IO;

namespace TorleLor.Shared.Validation.Logging;

public class ValidationLogResult
{
    public ValidationLogResult(string fileLocation, string content)
    {
        // File.Exists is checked once, at construction, so this flag does not follow later changes
        // to the file.
        this.LogFileWasCreated = !string.IsNullOrWhiteSpace(fileLocation) && File.Exists(fileLocation);
        this.FileLocation = fileLocation;
        this.Content = content;
    }

    private ValidationLogResult()
    {
    }

    /// <summary>
    /// Each access builds a new instance with the flag false and null path and content.
    /// </summary>
    public static ValidationLogResult Failure => new ValidationLogResult();

    public bool LogFileWasCreated { get; }

    public string FileLocation { get; }

    public string Content { get; }
}
