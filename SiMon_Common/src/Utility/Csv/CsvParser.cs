using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using OneOf;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;

namespace SiMon_Common.Utility.Csv;

public static class CsvParser
{
    /// <summary>
    /// Classifies a line as header with columns, comment without columns, non-header data, or
    /// invalid when blank.
    /// </summary>
    public static HeaderLineParseResult TryParseHeaderLine(string csvLine, char separator)
    {
        if (string.IsNullOrWhiteSpace(csvLine))
            return new Invalid("Empty line");
        
        // check for empty line and or comment
        var line = csvLine.Trim();
        // The comment check is done on the trimmed line, so leading spaces before '#' still mark a
        // comment.
        var isComment = line.IsComment();
        
        // skip commention pattern ('#')
        var value = isComment ? line[1..] : line;

        var trimmedLine = value.Trim();

        // A bare "#" counts as a header without columns, but a line that empties only after
        // trimming is invalid.
        if (trimmedLine.IsEmptyLine()) return isComment ? new HeaderWithoutColumns() : new Invalid("Empty line");

        // Line can contain a header
        var split = trimmedLine.Split(separator, StringSplitOptions.TrimEntries);

        // no Split was successful? No Header was found
        return split.Length < 2
            ? isComment ? new HeaderWithoutColumns() : new HasNoHeader()
            : new HeaderWithColumns(Columns:split, StartedWithComment:isComment);
    }
    
    /// <summary>
    /// Parses a line of a CSV file and return a tuple of <see cref="IConvertible"/> objects with columns [0] and [1] of file line.
    /// Empty lines and Comments ('#') are respected.
    /// If those objects are not <see ref="CsvArgument{T}"/>, due to wrong format of file <see ref="NotParsable"/> is returned
    /// </summary>
    /// <param name="csvLine">A line of a CSV file</param>
    /// <param name="separator">A char to split the line by</param>
    /// <param name="indices">The indices to include from the file line</param>
    /// <param name="formatProvider">Optional format provider</param>
    /// <typeparam name="T1">A type that must be <see cref="IConvertible"/></typeparam>
    /// <typeparam name="T2">A type that must be <see cref="IConvertible"/></typeparam>
    /// <returns>The tuple of Columns [0] and [1]</returns>
    public static Csv2ArgumentResult<T1, T2> ParseLine<T1, T2>(
        string csvLine,
        char separator, 
        int[] indices,
        IFormatProvider? formatProvider = null)
        where T1 : IConvertible
        where T2 : IConvertible
    {
        // Without a provider, parsing uses the invariant culture, so "1.5" reads as one and a half
        // whatever the machine culture.
        formatProvider ??= CultureInfo.InvariantCulture;
        // 1. Eerst controleren of lege lijn of comment
        var line = csvLine.Trim();
        if (line.IsEmptyLine()) return new Empty();
        
        if (line.IsComment()) return new Comment();

        // splits and determine value
        var split = csvLine.Split(separator);

        // Try parse value at [0] to type T1 and at [1] to type T2
        try
        {
            // Missing indices fall back to the first columns; an empty array reads columns 0 and
            // 1.
            var index0 = indices.Length >= 1 ? indices[0] : 0;
            var index1 = indices.Length >= 2 ? indices[1] : 1;
            
            // An index beyond the split count returns NotParsable instead of throwing; a negative
            // index still throws and is caught below.
            if (split.Length <= index0) return new NotParsable($"Split line has too few splits for index {index0}");
            if (split.Length <= index1) return new NotParsable($"Split line has too few splits for index {index1}");
            
            // A conversion failure in either column throws and is turned into NotParsable, so the
            // caller never sees a partial tuple.
            var value1 = (T1) Convert.ChangeType(split[index0], typeof(T1), formatProvider);
            var value2 = (T2) Convert.ChangeType(split[index1], typeof(T2), formatProvider);
            return new ValueTuple<T1, T2>(value1, value2);
        }
        catch (Exception ex)
        {
            return new NotParsable(ex.Message);
        }
    }

    /// <summary>
    /// Parses a line of a CSV file and return a tuple of <see cref="IConvertible"/> objects
    /// from column [0] thru [2] of the file line.
    /// Empty lines and Comments ('#') are respected.
    /// If those objects are not <see ref="CsvArgument{T}"/>, due to wrong format of file <see ref="NotParsable"/> is returned
    /// </summary>
    /// <param name="csvLine">A line of a CSV file</param>
    /// <param name="separator">A char to split the line by</param>
    /// <param name="indices">The indices to include from the file line</param>
    /// <param name="formatProvider">Optional format provider</param>
    /// <typeparam name="T1">A type that must be <see cref="IConvertible"/></typeparam>
    /// <typeparam name="T2">A type that must be <see cref="IConvertible"/></typeparam>
    /// <typeparam name="T3">A type that must be <see cref="IConvertible"/></typeparam>
    public static Csv3ArgumentResult<T1, T2, T3> ParseLine<T1, T2, T3>(
        string csvLine,
        char separator,
        int[] indices,
        IFormatProvider? formatProvider = null)
        where T1 : IConvertible
        where T2 : IConvertible
        where T3 : IConvertible
    {
        formatProvider ??= CultureInfo.InvariantCulture;
        
        // Empty Line or comment
        var line = csvLine.Trim();
        if (line.IsEmptyLine()) return new Empty();
        if (line.IsComment()) return new Comment();

        // The line is split on every separator, so any column can be selected by index.
        var split = csvLine.Split(separator);
        if (split.Length < 3)
            return new NotParsable($"Too few arguments ({split.Length}), expected: {3}");

        // Try parse value at [0] to type T1 and at [1] to type T2
        try
        {
            var index0 = indices.Length >= 1 ? indices[0] : 0;
            var index1 = indices.Length >= 2 ? indices[1] : 1;
            var index2 = indices.Length >= 3 ? indices[2] : 2;

            if (split.Length <= index0) return new NotParsable($"Split line has too few splits for index {index0}");
            if (split.Length <= index1) return new NotParsable($"Split line has too few splits for index {index1}");
            if (split.Length <= index2) return new NotParsable($"Split line has too few splits for index {index2}");

            var value1 = (T1) Convert.ChangeType(split[index0], typeof(T1), formatProvider);
            var value2 = (T2) Convert.ChangeType(split[index1], typeof(T2), formatProvider);
            var value3 = (T3) Convert.ChangeType(split[index2], typeof(T3), formatProvider);
            return new ValueTuple<T1, T2, T3>(value1, value2, value3);
        }
        catch (Exception ex)
        {
            return new NotParsable(ex.Message);
        }
    }
    
    /// <summary>
    /// Walks all lines once, sorting each into values or issue lists and recording the date range
    /// and elapsed time.
    /// </summary>
    public static DateTimeDoubleCsvResult ParseDateTimeDoubleLines(IEnumerable<string> fileLines,
        char separator,
        int datetimeIndex = 0, int valueIndex = 1,
        IProgress<int>? progress = null, IFormatProvider? formatProvider = null)
    {
        var stopWatch = new Stopwatch();
        stopWatch.Start();

        // The range starts inverted so the first parsed timestamp sets both ends; with no parsed
        // lines, EarliestDate stays MaxValue and LatestDate MinValue.
        var earliestDate = DateTime.MaxValue;
        var latestDate = DateTime.MinValue;
        var result = new DateTimeDoubleCsvResult();
        // Line indices are zero-based positions in the sequence, including comment and empty
        // lines, so they match the file lines one to one.
        foreach (var (fileLine, lineIndex) in fileLines.Select((x, i) => (x, i)))
        {
            var lineResult = ParseDateTimeDoubleLine(fileLine, separator, datetimeIndex, valueIndex, formatProvider);
            if (lineResult.TryPickT0(out var value, out var lineWithIssue))
            {
                var timestamp = value.Timestamp;
                if (timestamp < earliestDate) earliestDate = timestamp;
                if (latestDate < timestamp) latestDate = timestamp;
                result.ParsedValues.Add(value);
            }
            else
            {
                // Every line lands in exactly one list: parsed values, comment lines, empty lines
                // or parse issues.
                lineWithIssue.Switch(comment => result.CommentLines.Add(lineIndex),
                    parseFailure => result.LinesWithParseIssues.Add(new LineWithParseIssue()
                        { LineIndex = lineIndex, ParseIssue = parseFailure, Line = fileLine }),
                    empty => result.EmptyLines.Add(lineIndex));
            }

            // Progress reports the zero-based index of the line just handled, not a count or
            // percentage.
            progress?.Report(lineIndex);
        }

        stopWatch.Stop();
        result.LatestDate = latestDate;
        result.EarliestDate = earliestDate;
        result.ParseTimeInMilliseconds = stopWatch.ElapsedMilliseconds;

        return result;
    }
    
    /// <summary>
    /// Reads one timestamp-value pair from the two given columns, wrapping any non-value outcome as
    /// InvalidCsvLine.
    /// </summary>
    public static DateTimeDoubleResult ParseDateTimeDoubleLine(string csvLine,
        char separator,
        int datetimeIndex = 0, int valueIndex = 1, IFormatProvider? formatProvider = null)
    {
        int[] indices = [datetimeIndex, valueIndex];
        var csvLineResult = ParseLine<DateTime, double>(csvLine, separator, indices, formatProvider);
        if (csvLineResult.TryPickT0(out var timestampValue, out var info))
            return new DateTimeDouble { Timestamp = timestampValue.Item1, Value = timestampValue.Item2 };
        
        return new InvalidCsvLine(info);
    }
}

[GenerateOneOf]
public partial class Csv2ArgumentResult<T1, T2>
    : OneOfBase<ValueTuple<T1,T2>,
        Comment,NotParsable,Empty>
    where T1 : IConvertible
    where T2 : IConvertible
{}
        
[GenerateOneOf]
public partial class Csv3ArgumentResult<T1, T2, T3>
    : OneOfBase<ValueTuple<T1,T2,T3>,
        Comment,NotParsable,Empty>
    where T1 : IConvertible
    where T2 : IConvertible
    where T3 : IConvertible
{}
