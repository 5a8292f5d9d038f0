/*
 * Converts bare line feeds into the platform's newline sequence, or reports whether any are
 * present.
 */
namespace SiMon_Classes;

using System.Text.RegularExpressions;

using System;

public class WhitespaceNormaliseService : IWhitespaceNormaliseService
{
    /// <summary>
    /// Matches each \n that is not directly preceded by \r, so existing \r\n pairs are left alone.
    /// </summary>
    private static readonly Regex _FindNewLinesWithoutCarriageReturnRegex = new Regex("((?<!\\r)\\n)");

    public bool HasNewLineCharactersToNormalise(string input)
    {
        if (string.IsNullOrWhiteSpace(input)) return false;
        return _FindNewLinesWithoutCarriageReturnRegex.IsMatch(input);
    }

    public string NormaliseNewLineCharacters(string input)
    {
        // Null, empty or whitespace-only input comes back unchanged, so a string made only of line
        // feeds is not converted. On Windows, "a\nb\r\nc" becomes "a\r\nb\r\nc".
        if (string.IsNullOrWhiteSpace(input)) return input;
        return _FindNewLinesWithoutCarriageReturnRegex.Replace(input, _ => Environment.NewLine);
    }
}
