/*
 * Checks whether a text value can be read as the kind of value a configuration type names. Integer
 * types must fit a long, boolean types an int, numeric types a double and date types a DateTime,
 * each parsed with the current culture. String and XAML types accept any non-null text, while _nix
 * and unlisted types are rejected.
 */
using System;

namespace SiMon_Classes;

public static class modValuePlausibility
{
    public static bool HasDKValueCorrectFormat(clsDataKonfig.DataKonfigTyp dkValueType, string value)
    {
            // Versuche per Int-Parse bei Integers die Form zu prüfen
        if (value is null) return false;
        switch (dkValueType)
        {
            case clsDataKonfig.DataKonfigTyp._Integer:
                {
                    return TryParseLong(value);
                }

            // Booleans are checked as integers, so "1" passes and "true" fails.
            case clsDataKonfig.DataKonfigTyp._Bool:
                {
                    return TryParseInteger(value);
                }

            case clsDataKonfig.DataKonfigTyp._Numeric:
                {
                    return TryParseDouble(value);
                }
            // _String
            // _XAML
            case clsDataKonfig.DataKonfigTyp._String:
            case clsDataKonfig.DataKonfigTyp._XAML:
                {
                    return true;
                }

            // The text is read with the current culture's date formats, so the same string can
            // pass on one machine and fail on another.
            case clsDataKonfig.DataKonfigTyp._DateTime:
                {
                    return DateTime.TryParse(value, out _);
                }
            // _nix

            case clsDataKonfig.DataKonfigTyp._nix:
                {
                    return false;
                }
        }

        // Enum values not listed above fall through to false.
        return false; 
    }

    /// <summary>
    /// The parse helpers only report success and discard the parsed value. A leading sign and
    /// surrounding whitespace are accepted, so " -42 " passes, while values beyond long's range
    /// fail.
    /// </summary>
    private static bool TryParseLong(string value)
    {
        var valueString = value;
        long valueInteger = 0;
        return long.TryParse(valueString, out valueInteger);
    }

    private static bool TryParseInteger(string value)
    {
        var valueString = value; // Versuche per Int-Parse bei Integers die Form zu prüfen
        int valueInteger = 0;
        return int.TryParse(valueString, out valueInteger);
    }

    private static bool TryParseDouble(string value)
    {
        var valueString = value;
        double valueDouble = 0;
        return double.TryParse(valueString, out valueDouble);
    }
}
