/*
 * Holds the shared detection and parsing flow for code whose first lines may carry a TriggerDK
 * line and a JSON meta line. Subclasses decide where a meta line may sit and how its JSON becomes
 * T. ParseData runs the detection, strips the identifier and parses the JSON. It records
 * separately whether the position was correct and whether the JSON parsed. Generators then read
 * these flags and the parsed object.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Text.RegularExpressions;

namespace SiMon_Classes;

public abstract class clsMetaDataParserBase<T> : IMetaDataParserBase<T>
{
    protected static readonly string _TriggerDKIdentifier = "'TriggerDK:";
    protected static readonly string _MetaIdentifier = "'Meta:";

    protected string _SName;
    protected string _MacroCode;
    protected bool _CorrectFormat;
    protected bool _HasValidMetaData;
    protected T _FullMetaData;
    /// <summary>
    /// 1-based line of a correctly placed meta line, or -1.
    /// </summary>
    protected int _FoundMetaDataInCodeLine = -1;

    protected internal abstract bool TryGetMetaString(string macrocode, ref string metaDataString, ref int metaDataFoundInLine);

    protected abstract T ParseMetaStringToMetaData(string metastring);

    protected clsMetaDataParserBase(string sname, string macrocode)
    {
        _SName = sname;
        _MacroCode = macrocode;
    }

    public void ParseData()
    {
        var macrocode = _MacroCode;
        T result = default;
        // Blank code leaves every flag false and the line at -1.
        if (string.IsNullOrWhiteSpace(macrocode)) return;
        string foundMetaDataString = null;
        int foundMetaDataInLine = -1;

        var hasMetaData = TryGetMetaString(macrocode, ref foundMetaDataString, ref foundMetaDataInLine);
        // Position and content are tracked separately: a correctly placed meta line with
        // unparsable JSON sets _CorrectFormat but not _HasValidMetaData.
        if (hasMetaData && foundMetaDataInLine != -1)
        {
            _CorrectFormat = true;
            _FoundMetaDataInCodeLine = foundMetaDataInLine;
        }

        TryParseMetaString(foundMetaDataString, ref result);
        if (result != null)
        {
            _HasValidMetaData = true;
            _FullMetaData = result;
        }
    }

    /// <summary>
    /// Exceptions from the subclass parser are swallowed, so bad JSON only yields false, with
    /// metaItem left at default.
    /// </summary>
    protected bool TryParseMetaString(string valueString, ref T metaItem)
    {
        // returns tru if metastring could be parsed, false if not
        metaItem = default;
        if (string.IsNullOrWhiteSpace(valueString)) return false;
        string jsonOnlyString = RemoveMetaIdentifier(valueString);
        try
        {
            metaItem = ParseMetaStringToMetaData(jsonOnlyString);
            if (metaItem != null) return true;
        }
        catch (Exception)
        {
        }

        return false;
    }

    public bool IsMetaDataInCorrectFormat(ref int foundInLine)
    {
        foundInLine = _FoundMetaDataInCodeLine;
        return _CorrectFormat;
    }

    /// <summary>
    /// Unlike the format flag, this searches every line, so a meta line in an unexpected place
    /// still counts.
    /// </summary>
    public bool HasMetaData()
    {
        var lines = this.GetMacroCodeLines();
        //return whether lines contain Meta: identifier
        foreach (string line in lines)
        {
            if (StringStartsWith(line, _MetaIdentifier)) return true;
        }

        return false;
    }

    public bool HasValidMetaData()
    {
        return _HasValidMetaData;
    }

    /// <summary>
    /// Example: 'meta: {"ID":"a"} becomes {"ID":"a"} with a leading space, because the prefix match
    /// ignores case; other strings are returned unchanged.
    /// </summary>
    protected static string RemoveMetaIdentifier(string valueString)
    {
        if (string.IsNullOrWhiteSpace(valueString)) return valueString;

        if (StringStartsWith(valueString, _MetaIdentifier))
            return RemoveIdentifier(valueString, _MetaIdentifier);
        return valueString;
    }

    protected static bool StringStartsWith(string stringToCheck, string expressionToCheckFor)
    {
        return stringToCheck.StartsWith(expressionToCheckFor, StringComparison.OrdinalIgnoreCase);
    }

    protected static string RemoveIdentifier(string line, string identifier)
    {
        if (StringStartsWith(line, identifier))
            return line.Substring(identifier.Length);

        return line;
    }

    public bool DoesTriggerDKExists()
    {
        var lines = this.GetMacroCodeLines();
        if (lines.Length < 1) return false;
        return StringStartsWith(lines[0], _TriggerDKIdentifier);
    }

    public string GetMacroCode()
    {
        return _MacroCode;
    }

    public string[] GetMacroCodeLines()
    {
        return GetMacroCodeLines(_MacroCode);
    }

    /// <summary>
    /// Null gives an empty array. Otherwise the text is split on Environment.NewLine and on a bare
    /// \n, so "a\r\nb\nc" on Windows gives three lines, and text ending in a newline gives a
    /// trailing empty line.
    /// </summary>
    public static string[] GetMacroCodeLines(string _MacroCode)
    {
        if (_MacroCode is null) return Array.Empty<string>();
        var mcLines = _MacroCode.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.None);
        return mcLines;
    }

    public string GetSName()
    {
        return _SName;
    }

    public T GetFullMetaData()
    {
        return _FullMetaData;
    }

    public T GetEmptyMetaData()
    {
        return GetEmptyMetaDataItem();
    }

    protected abstract T GetEmptyMetaDataItem();

    public bool TryGetFullMetaData(ref T result)
    {
        result = _FullMetaData;
        return _HasValidMetaData;
    }

}
