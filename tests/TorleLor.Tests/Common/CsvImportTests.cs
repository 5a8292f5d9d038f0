/*
 * Tests the CSV import helpers. CsvParser turns lines into timestamp and value pairs, sorts each
 * line into a comment, an empty line, a line with a parse issue or data, records the date range
 * and reports progress. Parsing uses the given culture or falls back to the invariant one.
 * CsvPreviewCreator builds a DataTable from a file according to the header option, and
 * CsvSeparatorFinder detects separators that occur equally often in each data line.
 */
using System.Globalization;
using SiMon_Common.Utility.Csv;

namespace TorleLor.Tests.Common;

/// <summary>
/// Writes the lines to a uniquely named temporary file and deletes it on dispose; the Path
/// initializer runs before the constructor body, so the path exists when the file is written.
/// </summary>
public sealed class TempCsvFile : IDisposable
{
    public TempCsvFile(params string[] lines) => File.WriteAllLines(Path, lines);
    public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"csvtest-{Guid.NewGuid():N}.csv");
    public void Dispose() => File.Delete(Path);
}

public class CsvImportTests
{
    /// <summary>
    /// Records every report at once in the calling thread, so the list is complete as soon as
    /// parsing returns.
    /// </summary>
    private sealed class RecordingProgress : IProgress<int>
    {
        public List<int> Reports { get; } = [];
        public void Report(int value) => Reports.Add(value);
    }

    // As 003's CsvImportProvider: separator, progress and culture from the options, columns chosen by the user.
    [Fact]
    public void ParseDateTimeDoubleLines_SortsEveryLineAndRecordsTheDateRange()
    {
        var progress = new RecordingProgress();
        var options = new CsvImportOptions
        {
            Separator = new CsvSeparator(CsvSeparatorType.Semicolon, ""),
            Culture = CsvDefaults.InvariantCulture,
            Progress = progress
        };
        // The lines are a comment header, data, an empty line, data with a negative value, a value
        // that does not parse, a line with only spaces, a line missing its date column and more
        // data.
        string[] lines =
        [
            "# id;value;time",
            "a;1.5;2024-01-02 10:00",
            "",
            "b;-2;2024-01-01 08:00",
            "c;abc;2024-01-03 00:00",
            "   ",
            "d;5",
            "e;7;2024-01-04 00:00",
        ];

        // Column indexes are zero-based within each line split at the separator, so the date sits
        // in the third column and the value in the second.
        var result = CsvParser.ParseDateTimeDoubleLines(lines, options.Separator.Character, datetimeIndex: 2, valueIndex: 1,
            options.Progress, options.Culture.Culture);

        var values = result.ParsedValues.OfType<DateTimeDouble>().ToList();
        // Values keep file order, not date order, and only the three complete data lines produce
        // one.
        Assert.Equal([1.5, -2, 7], values.Select(x => x.Value2));
        Assert.Equal(new DateTime(2024, 1, 2, 10, 0, 0), values[0].Value1);
        Assert.Equal([0], result.CommentLines);
        // A line of spaces counts as empty, as the truly empty line does.
        Assert.Equal([2, 5], result.EmptyLines);
        // The unparsable value and the missing column are recorded with their index and the raw
        // line.
        Assert.Equal([4, 6], result.LinesWithParseIssues.Select(x => x.LineIndex));
        Assert.Equal("d;5", result.LinesWithParseIssues[1].Line);
        Assert.Equal(new DateTime(2024, 1, 1, 8, 0, 0), result.EarliestDate);
        Assert.Equal(new DateTime(2024, 1, 4), result.LatestDate);
        // Progress is reported once per line with its zero-based index, skipped lines included.
        Assert.Equal(Enumerable.Range(0, lines.Length), progress.Reports);
    }

    [Fact]
    public void ParseLine_UsesTheGivenCulture_ElseInvariantWhateverTheMachineCulture()
    {
        // The process culture is switched to German and restored in finally, so other tests do not
        // run under it.
        var saved = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Without a format provider the invariant culture is used even under German, so the
            // dot decimal is read correctly; AsT0 takes the success case.
            var invariant = CsvParser.ParseDateTimeDoubleLine("2024-02-01 10:00;1.5", ';').AsT0;
            // German dates and decimal commas parse only because the culture is passed in.
            var german = CsvParser.ParseDateTimeDoubleLine("01.02.2024 10:00;1,5", ';', formatProvider: CultureInfo.CurrentCulture).AsT0;

            Assert.Equal((new DateTime(2024, 2, 1, 10, 0, 0), 1.5), (invariant.Timestamp, invariant.Value));
            Assert.Equal((invariant.Timestamp, invariant.Value), (german.Timestamp, german.Value));
        }
        finally
        {
            CultureInfo.CurrentCulture = saved;
        }
    }

    // Index of the OneOf case: 0 HeaderWithColumns, 1 HeaderWithoutColumns, 2 HasNoHeader, 3 Invalid.
    [Theory]
    [InlineData("time ; value", 0)]
    [InlineData("#", 1)]
    [InlineData("# exported by meter 4", 1)]
    [InlineData("just text", 2)]
    [InlineData("   ", 3)]
    public void TryParseHeaderLine_ClassifiesTheLine(string line, int expectedCase)
    {
        // In these cases a line containing the separator has columns, a line starting with # has
        // none, other text has no header, and a blank line is invalid.
        Assert.Equal(expectedCase, CsvParser.TryParseHeaderLine(line, ';').Index);
    }

    // As 003's CsvImportViewModel: options with separator, culture and the header choice.
    [Theory]
    [InlineData("Time,Power", HasHeaderLine.Maybe, "Time|Power", 2)]
    [InlineData("# v , v", HasHeaderLine.Maybe, "v|v (2)", 2)]
    [InlineData("2024-01-01 00:00,1.5", HasHeaderLine.Maybe, "Column 1|Column 2", 3)]
    [InlineData("Time,Power", HasHeaderLine.False, "Column 1|Column 2", 3)]
    [InlineData("2024-01-01 00:00,1.5", HasHeaderLine.True, "2024-01-01 00:00|1.5", 2)]
    public async Task CreatePreview_TakesTheFirstLineAsHeaderAsTheOptionsSay(string firstLine,
        HasHeaderLine hasHeader, string expectedColumns, int expectedRows)
    {
        // A comment and an empty line come before the line under test, followed by data with
        // spaces around the separator, another comment and an empty line.
        using var file = new TempCsvFile("# exported", "", firstLine, "2024-01-01 00:15 , 2.5", "# note", "",
            "2024-01-01 00:30,3");

        // The header option applies to the first line that is neither a comment nor empty.
        var preview = await new CsvPreviewCreator(file.Path, new CsvImportOptions { FirstLineContainsHeaders = hasHeader })
            .CreatePreview();

        var table = preview.DataTable;
        // A header line has its # dropped and a repeated name gets a numbered suffix; without a
        // header the columns are named Column 1, Column 2 and so on.
        Assert.Equal(expectedColumns, string.Join("|", table.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName)));
        Assert.Equal(expectedRows, table.Rows.Count);
        var lastRow = table.Rows[expectedRows - 1];
        // The last data line is kept as raw strings, so values are not converted in the preview.
        Assert.Equal(new object[] { "2024-01-01 00:30", "3" }, lastRow.ItemArray);
    }

    // Semicolon lines with decimal commas: ',' is in every line, but only ';' equally often.
    [Theory]
    [InlineData("2024-01-01;1,5;2,5\n# a|b\n\n2024-01-02;3;4,5", "Semicolon")]
    [InlineData("a|b,c\nd|e,f", "Comma|Pipe")]
    [InlineData("abc\ndef", "")]
    [InlineData("# only;a;comment\n\n", "")]
    public async Task FindCsvSeparators_KeepsSeparatorsFoundEquallyInEveryDataLine(string content, string expected)
    {
        using var file = new TempCsvFile(content.Split('\n'));

        var separators = await CsvSeparatorFinder.FindCsvSeparatorsAsync(file.Path);

        // In the first case ';' occurs twice in each data line, while ',' occurs twice and then
        // once, and the comment line with '|' is ignored; lines without a shared separator, or
        // with no data at all, give none.
        Assert.Equal(expected, string.Join("|", separators.Select(x => x.Type)));
        // Every found separator is one of the defaults, so only known separators can be detected.
        Assert.All(separators, x => Assert.Contains(x, CsvDefaults.DefaultSeparators));
    }
}
