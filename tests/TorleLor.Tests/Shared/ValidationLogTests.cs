/*
 * These tests check ValidationLogService's report writing in a temporary folder per test, which
 * Dispose deletes afterwards. FolderValidationLogService points Location at that folder.
 * NamedValidator always succeeds and only supplies an identifier for the file name. The tests
 * cover the markdown for a failed and a successful EditorPageDtoValidator run and the sanitizing
 * of the identifier into the file name. They also cover the result when the folder cannot be
 * created and how AppendFailureObjects numbers attached objects.
 */
using System.Text;
using System.Text.RegularExpressions;
using TorleLor.Contracts.Validation;
using TorleLor.Shared.Services.Validation;
using TorleLor.Shared.Validation;

namespace TorleLor.Tests.Shared;

/// <summary>Writes to a given folder, as the client's log service writes to its own.</summary>
internal sealed class FolderValidationLogService(string location) : ValidationLogService
{
    protected override string Location => location;
}

internal sealed class NamedValidator(string identifier) : IValidator
{
    public string Identifier => identifier;
    public ValidationSettings Settings { get; } = ValidationSettings.Default;
    public bool Validated => true;
    public bool Success => true;
    public List<ValidationFailure> FailureReasons { get; } = [];
    public bool Validate() => true;
}

public sealed class ValidationLogTests : IDisposable
{
    /// <summary>
    /// A fresh Guid per instance gives each test its own folder, as xUnit builds a new instance for
    /// every test.
    /// </summary>
    private readonly string _Folder = Path.Combine(Path.GetTempPath(), "validation-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // The delete is recursive because the reports, and the blocking file made in
        // UncreatableFolder, sit inside the folder.
        if (Directory.Exists(_Folder)) Directory.Delete(_Folder, true);
    }

    [Fact]
    public void FailedPageValidation_IsWrittenAsMarkdownReport()
    {
        var b = new PageBuilder();
        // The Dk gets two inputs against one required, so exactly one issue is reported, with the
        // Dk attached as JSON.
        b.Dk.Inputs!.Add(Guid.NewGuid(), "in2");
        var validator = new EditorPageDtoValidator(b.Page, b.Expected);
        validator.Validate();

        var result = new FolderValidationLogService(_Folder).Log(validator, new ValidationInformation { Location = "Page 1" });

        Assert.True(result.LogFileWasCreated);
        Assert.Equal(_Folder, Path.GetDirectoryName(result.FileLocation));
        // The name is an 8-digit and a 6-digit stamp, then the identifier with spaces turned into
        // underscores, then "-validation.md".
        Assert.Matches(@"^\d{8}-\d{6}_Editor_page_content-validation\.md$", Path.GetFileName(result.FileLocation));
        Assert.Equal(result.Content, File.ReadAllText(result.FileLocation));
        var text = result.Content;
        Assert.StartsWith("# Validation results for 'Editor page content'", text);
        Assert.Contains("Location: Page 1", text);
        Assert.Contains("Validation failed for the following reasons:", text);
        Assert.Contains("## Issue 1: ", text);
        Assert.DoesNotContain("## Issue 2", text);
        Assert.Contains("has 2 inputs (required: 1)", text);
        Assert.Contains("Attached item 1: ", text);
        Assert.Contains("```json", text);
        Assert.Contains("\"DataKonfigSName\": \"Temperature\"", text);
    }

    [Fact]
    public void SuccessfulValidation_IsReportedWithoutIssues()
    {
        var b = new PageBuilder();
        var validator = new EditorPageDtoValidator(b.Page, b.Expected);
        validator.Validate();

        var text = new FolderValidationLogService(_Folder).Log(validator).Content;

        Assert.Contains("Validation was successful", text);
        // With no ValidationInformation passed, no Location line is written.
        Assert.DoesNotContain("Location:", text);
        Assert.DoesNotContain("## Issue", text);
    }

    [Theory]
    [InlineData("  ", "Unknown")]
    [InlineData("a/b c", "ab_c")]
    [InlineData("/", "Unknown")]
    public void FileName_UsesTheSanitizedIdentifier(string identifier, string namePart)
    {
        var result = new FolderValidationLogService(_Folder).Log(new NamedValidator(identifier));

        Assert.EndsWith("_" + namePart + "-validation.md", result.FileLocation);
        Assert.True(File.Exists(result.FileLocation));
    }

    [Fact]
    public void UncreatableFolder_GivesResultWithoutFile()
    {
        // A plain file stands where a directory is needed, so creating "logs" below it fails. The
        // service then returns a result without a file instead of throwing.
        Directory.CreateDirectory(_Folder);
        var file = Path.Combine(_Folder, "file");
        File.WriteAllText(file, "");

        var result = new FolderValidationLogService(Path.Combine(file, "logs")).Log(new NamedValidator("x"));

        Assert.False(result.LogFileWasCreated);
        Assert.Null(result.FileLocation);
    }

    [Fact]
    public void FailureObjects_SkipUnserializableAndKeepNumbering()
    {
        // Three objects are attached: 1, typeof(int) and "x".
        var failure = new ValidationFailure("reason", 1, typeof(int), "x");

        var text = new StringBuilder().AppendFailureObjects(failure, false).ToString();

        var nl = Environment.NewLine;
        // The Type is left out and "x" is numbered 2, so the numbers count only the items written.
        Assert.Equal($"Attached item 1: {nl}{nl}1{nl}Attached item 2: {nl}{nl}\"x\"{nl}", text);
    }
}
