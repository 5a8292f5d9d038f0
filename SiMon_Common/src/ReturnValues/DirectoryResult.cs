using OneOf;

// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

/// <summary>
/// Path is the directory that was looked at, or null when the search ran out of directories.
/// </summary>
public record DirectoryNotFound(string? Path);

[GenerateOneOf]
public partial class DirectoryResult : OneOfBase<DirectoryInfo, DirectoryNotFound>;
