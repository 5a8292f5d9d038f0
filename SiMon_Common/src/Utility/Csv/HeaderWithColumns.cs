/*
 * Holds the trimmed header names (two or more) that TryParseHeaderLine found in a header line.
 */
namespace SiMon_Common.Utility.Csv;

/// <summary>
/// StartedWithComment is true when IsComment matched the line before its first character was
/// dropped.
/// </summary>
public record HeaderWithColumns(string[] Columns, bool StartedWithComment);
