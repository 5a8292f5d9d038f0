/*
 * Wraps CSV import behind two static calls. One builds a preview of a file from the given options.
 * The other reads every line of the file and hands the lines to a shared parser, along with the
 * separator, progress reporter and culture taken from the same options.
 */
using SiMon_Common.Utility.Csv;
using System;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.Utility;

public static class CsvImportProvider
{
    public static async Task<CsvPreview> CreatePreviewFromFile(string csvFilePath, CsvImportOptions importOptions)
    {
        var previewCreator = new CsvPreviewCreator(csvFilePath, importOptions);
        var preview = await previewCreator.CreatePreview();

        return preview;
    }

    public static async Task<DateTimeDoubleCsvResult> ImportDateTimeValueCollection(
        string csvFilePath,
        int datetimeIndex,
        int valueIndex,
        CsvImportOptions importOptions)
    {
        var separator = importOptions.Separator.Character;
        var progress = importOptions.Progress;
        var culture = importOptions.Culture.Culture;

        // The whole file is loaded into memory before parsing starts. Both column indexes are
        // passed through to the parser unchecked.
        var lines = await File.ReadAllLinesAsync(csvFilePath);

        return CsvParser.ParseDateTimeDoubleLines(lines, separator, datetimeIndex, valueIndex, progress, culture);
    }
}
