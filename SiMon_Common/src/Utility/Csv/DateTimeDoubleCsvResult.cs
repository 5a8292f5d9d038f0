/*
 * The outcome of parsing a whole CSV file into timestamp-value pairs. Every line lands in exactly
 * one of the lists: parsed values, comment lines, empty lines or lines with a parse issue.
 */
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Utility.Csv;

public class DateTimeDoubleCsvResult : ICsvResultCollection<DateTime, double>
{
    public List<ICsvResult<DateTime, double>> ParsedValues { get; } = [];

    /// <summary>
    /// Zero-based indices of the comment lines.
    /// </summary>
    public List<int> CommentLines { get; } = [];

    /// <summary>
    /// Zero-based indices of the empty lines.
    /// </summary>
    public List<int> EmptyLines { get; } = [];

    public List<LineWithParseIssue> LinesWithParseIssues { get; } = [];

    public DateTime EarliestDate { get; set; }

    public DateTime LatestDate { get; set; }

    public long ParseTimeInMilliseconds { get; set; }
}

/// <summary>
/// A line that could not be parsed, with its zero-based index and the reason.
/// </summary>
public class LineWithParseIssue
{
    public int LineIndex { get; set; }

    public NotParsable ParseIssue { get; set; }

    public string Line { get; set; } = string.Empty;
}
