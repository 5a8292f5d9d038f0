/*
 * Writes a validator's outcome as a Markdown file into a directory that the derived class supplies
 * through Location. Log makes sure the directory exists and renders a header and an optional
 * location line. It follows these with either a success line or a numbered list of failures. The
 * text goes to a file named from the current local time and the validator's sanitized Identifier.
 * Directory and write errors are traced rather than thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using SiMon_Common.Utility;
using TorleLor.Contracts.Validation;
using TorleLor.Shared.Validation;
using TorleLor.Shared.Validation.Logging;

namespace TorleLor.Shared.Services.Validation;

public abstract class ValidationLogService : IValidationLogService
{
    /// <summary>
    /// Directory for log files; read on each CreateLogDirectory call and again when building the
    /// file path.
    /// </summary>
    protected abstract string Location { get; }
    private static readonly string _InvalidNameFallBack = "Unknown";
    private static readonly string _LogNameFormat = "{0}_{1}-validation.md";

    protected ValidationLogService() { }

    /// <summary>
    /// Returns false instead of throwing, so Log can hand back a failed result without any logging
    /// infrastructure.
    /// </summary>
    private bool CreateLogDirectory()
    {
        var dirInfo = new DirectoryInfo(Location);

        try
        {
            // Make sure the directory exists
            if (!dirInfo.Exists)
                dirInfo.Create();
            return true;
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Failed to create validation-log directory: {ex}");
            return false;
            // Fallback to System.Diagnostics.Trace, as logging is impossible otherwise.
        }
    }

    public ValidationLogResult Log(IValidator validator, ValidationInformation? information = null)
    {
        // A failed directory creation yields a result with neither path nor content.
        if (!CreateLogDirectory())
            return new ValidationLogResult(null, null);

        var content = BuildValidatorResultContent(validator, information);

        // CreateLogDirectory may have failed - see method above
        if (!CreateLogDirectory())
            return ValidationLogResult.Failure;

        var validationTypeName = GetValidationTypeName(validator);
        // The timestamp has one-second resolution, so two logs for the same identifier within one
        // second get the same path, and File.WriteAllText replaces the first.
        var logName = string.Format(_LogNameFormat, DateTime.Now.ToString("yyyyMMdd-HHmmss"), validationTypeName);
        var path = Path.Combine(Location, logName);

        // A write error is only traced; the returned result still carries the path and content.
        try
        {
            File.WriteAllText(path, content);
        }
        catch (Exception ex)
        {
            Trace.TraceError($"Failed to write validator result to file: '{path}': {ex}");
        }

        return new ValidationLogResult(path, content);
    }

    /// <summary>
    /// Falls back to "Unknown" when the identifier is blank or sanitizes to blank.
    /// </summary>
    private static string GetValidationTypeName(IValidator validator)
    {
        var id = validator.Identifier;

        // The identifier can also just be whitespace e.g. '  '
        // this is also a valid file name, but... it's not readable
        if (string.IsNullOrWhiteSpace(id))
            return _InvalidNameFallBack;

        var sanitized = FileNameSanitizer.Sanitize(id);
        if (string.IsNullOrWhiteSpace(sanitized))
            return _InvalidNameFallBack;

        return sanitized;
    }

    private static string BuildValidatorResultContent(IValidator validator, ValidationInformation? information = null)
    {
        var builder = new StringBuilder();
        builder
            .Append("# Validation results for '").Append(validator.Identifier).AppendLine("': ")
            .AppendLine();

        if (information is not null)
        {
            var location = information.Location;
            if (location is not null)
                builder.Append("Location: ").Append(location).AppendLine();
        }

        if (validator.Success)
        {
            builder.AppendLine("Validation was successful");
            return builder.ToString();
        }

        builder.AppendLine("Validation failed for the following reasons:").AppendLine();

        // Issues are numbered from 1 in FailureReasons order, each under its own level-two
        // heading.
        foreach (var (failure, index) in validator.FailureReasons.Select((x, i) => (x, i)))
        {
            builder.Append("## -------------------------------------------").AppendLine()
                .Append("## Issue ").Append(index + 1).Append(": ").AppendLine()
                .AppendLine();

            builder.Append("Reason: ").AppendLine()
                .Append(" - ").AppendLine(failure.FailureReason)
                .AppendLine();

            if (failure.RelevantObjects.Any())
            {
                builder.Append("Appended objects:").AppendLine().AppendLine();

                builder.AppendFailureObjects(failure, true).AppendLine();
            }
        }


        return builder.ToString();
    }
}
