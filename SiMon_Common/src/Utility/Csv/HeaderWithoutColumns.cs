namespace SiMon_Common.Utility.Csv;

/// <summary>
/// A comment line that holds no column names.
/// </summary>
public record HeaderWithoutColumns;
