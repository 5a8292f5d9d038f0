using System.Globalization;

namespace SiMon_Common.Utility.Csv;

public class CsvCulture
{
    public CsvCulture(CultureInfo culture)
    {
        Culture = culture;
        // Reference equality is used, so only the InvariantCulture instance itself counts as
        // invariant, not an equal copy.
        IsInvariant = ReferenceEquals(culture, CultureInfo.InvariantCulture);
    }

    public CultureInfo Culture { get; }

    public bool IsInvariant { get; }

    public string Description => Culture.DisplayName;
    public string Shortcut => Culture.IetfLanguageTag;
}
