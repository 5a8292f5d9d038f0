// ReSharper disable once CheckNamespace
namespace SiMon_Common.ReturnValues;

/// <summary>
/// A line that is a comment ('#') and carries no values.
/// </summary>
public record Comment;

/// <summary>
/// A line that is empty or holds only whitespace.
/// </summary>
public record Empty;
