using System.Globalization;

namespace SiMon_Common.Utility.Csv;

public class CsvCulture
{
    public CsvCulture(CultureInfo culture)
    {
        Culture = culture;
        // Value equality is used, so an equal copy of the InvariantCulture also counts as
        // invariant, not only the instance itself.
        IsInvariant = CultureInfo.InvariantCulture.Equals(culture);
    }

    public CultureInfo Culture { get; }

    public bool IsInvariant { get; }

    public string Description => Culture.DisplayName;
    public string Shortcut => Culture.IetfLanguageTag;
}
