namespace SiMon_Classes;

public interface IWhitespaceNormaliseService
{
    /// <summary>
    /// Checks if any non LF NewLine characters (e.g. CRLF or CR) exist.
    /// </summary>
    /// <param name="input">The input string to check.</param>
    /// <returns>True if NLs exist, false otherwise.</returns>
    bool HasNewLineCharactersToNormalise(string input);
    /// <summary>
    /// Replaced, if any exist, non-LF NL characters (replaces CR and CRLF with LF only).
    /// </summary>
    /// <param name="input">The input string to normalise.</param>
    /// <returns>The normalised string.</returns>
    string NormaliseNewLineCharacters(string input);
}
