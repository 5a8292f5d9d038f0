namespace SiMon_Common.Utility.Csv;

/// <summary>
/// A plain line that cannot be split into columns, so it is no header.
/// </summary>
public record HasNoHeader;
