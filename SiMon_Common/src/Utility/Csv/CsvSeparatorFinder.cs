/*
 * Guesses the separator of a CSV file from its first data lines: a separator qualifies when it
 * appears in every sampled line, and equally often in each.
 */
using SiMon_Common.Extensions;

namespace SiMon_Common.Utility.Csv;

public static class CsvSeparatorFinder
{
    /// <summary>
    /// Number of data lines (not empty, no comment) looked at.
    /// </summary>
    public const int SampleLineCount = 50;

    /// <summary>
    /// Returns the qualifying separators out of <see cref="CsvDefaults.DefaultSeparators"/> (the
    /// same instances); empty when none qualifies or the file holds no data line, and more than
    /// one when the sample cannot tell them apart.
    /// </summary>
    public static async Task<List<CsvSeparator>> FindCsvSeparatorsAsync(string csvFilePath)
    {
        var sampleLines = new List<string>();

        using (var reader = File.OpenText(csvFilePath))
        {
            while (sampleLines.Count < SampleLineCount && await reader.ReadLineAsync() is { } line)
            {
                var trimmedLine = line.Trim();
                if (trimmedLine.IsEmptyLine() || trimmedLine.IsComment()) continue;

                sampleLines.Add(trimmedLine);
            }
        }

        if (sampleLines.Count == 0)
            return [];

        return CsvDefaults.DefaultSeparators
            .Where(separator => AppearsEquallyInAllLines(separator.Character, sampleLines))
            .ToList();
    }

    private static bool AppearsEquallyInAllLines(char character, List<string> lines)
    {
        var firstCount = lines[0].Count(x => x == character);
        if (firstCount == 0)
            return false;

        return lines.All(line => line.Count(x => x == character) == firstCount);
    }
}
