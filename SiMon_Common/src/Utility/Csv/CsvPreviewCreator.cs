/*
 * Reads the start of a CSV file into a CsvPreview. The first line that is not empty decides the
 * column names: it is taken as header when the options say so, or, when they leave it open, when
 * it is a comment with columns or none of its cells reads as a number or a date. Further comment
 * and empty lines are left out; every cell stays text.
 */
using System.Data;
using System.Globalization;
using SiMon_Common.Extensions;

namespace SiMon_Common.Utility.Csv;

public class CsvPreviewCreator(string csvFilePath, CsvImportOptions importOptions)
{
    /// <summary>
    /// Number of data rows read into the preview.
    /// </summary>
    public const int PreviewRowCount = 100;

    public async Task<CsvPreview> CreatePreview()
    {
        var separator = importOptions.Separator.Character;
        var culture = importOptions.Culture.Culture;

        string[]? headerColumns = null;
        var firstLineHandled = false;
        var rows = new List<string[]>();

        using var reader = File.OpenText(csvFilePath);
        while (rows.Count < PreviewRowCount && await reader.ReadLineAsync() is { } line)
        {
            var trimmedLine = line.Trim();
            if (trimmedLine.IsEmptyLine()) continue;

            if (!firstLineHandled)
            {
                var headerResult = CsvParser.TryParseHeaderLine(trimmedLine, separator);
                // A bare comment holds no column names, so the next line still gets the chance.
                if (headerResult.IsT1) continue;

                firstLineHandled = true;
                if (headerResult.TryPickT0(out var header, out _) && IsHeader(header, culture))
                {
                    headerColumns = header.Columns;
                    continue;
                }
            }

            if (trimmedLine.IsComment()) continue;

            rows.Add(line.Split(separator, StringSplitOptions.TrimEntries));
        }

        return new CsvPreview(CreateDataTable(headerColumns, rows));
    }

    private bool IsHeader(HeaderWithColumns header, CultureInfo culture)
    {
        return importOptions.FirstLineContainsHeaders switch
        {
            HasHeaderLine.True => true,
            HasHeaderLine.False => false,
            _ => header.StartedWithComment || !header.Columns.Any(x => IsValue(x, culture))
        };
    }

    private static bool IsValue(string cell, CultureInfo culture)
    {
        return double.TryParse(cell, NumberStyles.Any, culture, out _)
               || DateTime.TryParse(cell, culture, DateTimeStyles.None, out _);
    }

    private static DataTable CreateDataTable(string[]? headerColumns, List<string[]> rows)
    {
        var columnCount = Math.Max(headerColumns?.Length ?? 0, rows.Count == 0 ? 0 : rows.Max(x => x.Length));

        var dataTable = new DataTable();
        for (var i = 0; i < columnCount; i++)
        {
            var name = headerColumns is not null && i < headerColumns.Length && !string.IsNullOrWhiteSpace(headerColumns[i])
                ? headerColumns[i]
                : $"Column {i + 1}";

            // Column names must be unique within a table.
            if (dataTable.Columns.Contains(name))
                name = $"{name} ({i + 1})";

            dataTable.Columns.Add(name, typeof(string));
        }

        foreach (var cells in rows)
        {
            var row = dataTable.NewRow();
            for (var i = 0; i < cells.Length; i++)
            {
                row[i] = cells[i];
            }

            dataTable.Rows.Add(row);
        }

        return dataTable;
    }
}
