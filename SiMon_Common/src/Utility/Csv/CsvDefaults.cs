/*
 * Supplies the default CSV settings: one separator for each CsvSeparatorType enum value, the comma
 * separator as the default, and a list of all system cultures, filled lazily, from which the
 * invariant culture is picked and cached.
 */
using System.Globalization;

namespace SiMon_Common.Utility.Csv;

public static class CsvDefaults
{
    public static CsvSeparatorType[] DefaultSeparatorTypes { get; } = Enum.GetValues<CsvSeparatorType>();
    public static readonly CsvSeparator[] DefaultSeparators = DefaultSeparatorTypes.Select(x => new CsvSeparator(x, "")).ToArray();

    /// <summary>
    /// First throws InvalidOperationException if no separator in DefaultSeparators has a comma as
    /// its Character.
    /// </summary>
    public static CsvSeparator DefaultSeparator => DefaultSeparators.First(x => x.Character.Equals(','));

    private static readonly List<CsvCulture> _AvailableCultures = new List<CsvCulture>();

    public static List<CsvCulture> AvailableCultures
    {
        get
        {
            // The emptiness check is what triggers the fill, so the culture scan runs on the first
            // read and is skipped on later reads once the list holds entries.
            if (_AvailableCultures.Count == 0)
            {
                var temp = GetAvailableCultures();
                _AvailableCultures.AddRange(temp);
            }

            return _AvailableCultures;
        }
    }

    private static List<CsvCulture> GetAvailableCultures()
    {
        var cultures = CultureInfo.GetCultures(CultureTypes.AllCultures);
        return cultures.Select(x => new CsvCulture(x)).ToList();
    }

    private static CsvCulture _InvariantCulture;

    public static CsvCulture InvariantCulture
    {
        get
        {
            if (_InvariantCulture == null)
            {
                // The match uses CsvCulture.IsInvariant, and the result is cached after the first
                // successful lookup.
                _InvariantCulture = AvailableCultures.FirstOrDefault(x => x.IsInvariant);
                if (_InvariantCulture == null)
                    throw new InvalidOperationException("No invariant culture?");
            }

            return _InvariantCulture;
        }
    }
}
