/*
 * Groups CSV import settings: defaults are header Maybe, comma separator, invariant culture, no
 * progress reporter.
 */
namespace SiMon_Common.Utility.Csv;

public class CsvImportOptions
{
    public HasHeaderLine FirstLineContainsHeaders { get; set; } = HasHeaderLine.Maybe;
    public CsvSeparator Separator { get; set; } = CsvDefaults.DefaultSeparator;
    public CsvCulture Culture { get; set; } = CsvDefaults.InvariantCulture;
    public IProgress<int> Progress { get; set; }
}
