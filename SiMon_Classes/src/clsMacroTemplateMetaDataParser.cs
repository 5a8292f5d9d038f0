/*
 * Parses macro template code, where the meta line is either the first line or follows a TriggerDK
 * first line. Besides the base parser state, it records the template code that comes after the
 * meta line. It also offers a static version of the same detection for raw code. Parsed JSON
 * becomes clsMacroTemplateMetaData. Inputs and outputs are read from it only when parsing
 * succeeded; otherwise empty lists are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SiMon_Classes;

public class clsMacroTemplateMetaDataParser : clsMetaDataParserBase<clsMacroTemplateMetaData>, IMacroTemplateMetaDataParser
{
    /// <summary>
    /// The lines after the meta line, each ending in a newline; a TriggerDK line before the meta
    /// line is dropped as well.
    /// </summary>
    private string _MacroCodeWithoutMetaData;
    private clsMacroTemplateMetaData _FullMacroTemplateMetaData;

    public string MacroCodeWithoutMetaData
    {
        get { return _MacroCodeWithoutMetaData; }
        set { _MacroCodeWithoutMetaData = value; }
    }

    public clsMacroTemplateMetaDataParser(string templateSName, string templateCode, bool parseData = true) :
        base(templateSName, templateCode)
    {
        if (parseData) ParseData();
    }

    public clsMacroTemplateMetaDataParser(clsMacroVorlage template, bool parseData = true) :
        base(template?.sName, template?.MacroText)
    {
        if (parseData) ParseData();
    }

    protected internal override bool TryGetMetaString(string macrocode, ref string metaDataString, ref int metaDataFoundInLine)
    {
        metaDataString = null;
        metaDataFoundInLine = -1;
        if (string.IsNullOrWhiteSpace(macrocode)) return false;
        var mcLines = GetMacroCodeLines();
        if (mcLines.Length < 1) return false;

        var resultString = default(string);
        var foundMetaDataInLine = -1;

        var firstLine = mcLines[0];
        if (StringStartsWith(firstLine, _MetaIdentifier))
        {
            resultString = firstLine;
            foundMetaDataInLine = 1;

            if (mcLines.Length > 1)
            {
                //check for TriggerDK with info trigger not empty
                var secondLine = mcLines[1];
                // This layout counts as having no template metadata at all, so the parser later
                // reports the format as incorrect.
                if (StringStartsWith(secondLine, _TriggerDKIdentifier))
                {
                    // parse trigger DK empty, no MetaTemplate :(
                    return false;
                }
            }
        }

        else if (StringStartsWith(firstLine, _TriggerDKIdentifier))
        {
            if (mcLines.Length > 1)
            {
                var secondLine = mcLines[1];
                if (StringStartsWith(secondLine, _MetaIdentifier))
                {
                    foundMetaDataInLine = 2;
                    resultString = secondLine;
                }
            }
        }

        if (resultString is null) return false;

        var copyMacroCodeWithoutMeta = new StringBuilder();
        var copyLinesStart = foundMetaDataInLine;
        var copyLinesTo = mcLines.Length - 1;

        for (int i = copyLinesStart; i <= copyLinesTo; i++)
        {
            if (i >= mcLines.Length) continue;
            copyMacroCodeWithoutMeta.AppendLine(mcLines[i]);
        }

          MacroCodeWithoutMetaData = copyMacroCodeWithoutMeta.ToString();
        metaDataString = resultString;
        metaDataFoundInLine = foundMetaDataInLine;
        return true;
    }

    /// <summary>
    /// Same layout rules as TryGetMetaString, but it works on the given code without touching
    /// instance state and does not report the line number.
    /// </summary>
    public static bool TryGetMetaStringFromMacroCode(string macrocode, ref string metaDataString, ref string MacroCodeWithoutMetaData)
    {
        metaDataString = null;
        var foundMetaDataInLine = -1;
        if (string.IsNullOrWhiteSpace(macrocode)) return false;
        var mcLines = GetMacroCodeLines(macrocode);
        if (mcLines.Length < 1) return false;

        var resultString = default(string);


        var firstLine = mcLines[0];
        if (StringStartsWith(firstLine, _MetaIdentifier))
        {
            resultString = firstLine;
            foundMetaDataInLine = 1;

            if (mcLines.Length > 1)
            {
                //check for TriggerDK with info trigger not empty
                var secondLine = mcLines[1];
                if (StringStartsWith(secondLine, _TriggerDKIdentifier))
                {
                    // parse trigger DK empty, no MetaTemplate :(
                    return false;
                }
            }
        }

        else if (StringStartsWith(firstLine, _TriggerDKIdentifier))
        {
            if (mcLines.Length > 1)
            {
                var secondLine = mcLines[1];
                if (StringStartsWith(secondLine, _MetaIdentifier))
                {
                    foundMetaDataInLine = 2;
                    resultString = secondLine;
                }
            }
        }

        if (resultString is null) return false;

        var copyMacroCodeWithoutMeta = new StringBuilder();
        var copyLinesStart = foundMetaDataInLine;
        var copyLinesTo = mcLines.Length - 1;

        for (int i = copyLinesStart; i <= copyLinesTo; i++)
        {
            if (i >= mcLines.Length) continue;
            copyMacroCodeWithoutMeta.AppendLine(mcLines[i]);
        }

         MacroCodeWithoutMetaData = copyMacroCodeWithoutMeta.ToString();
        metaDataString = resultString;
        return true;
    }

    protected override clsMacroTemplateMetaData ParseMetaStringToMetaData(string metastring)
    {
        return ParseMetaCodeToMetaData(metastring);
    }

    public clsMacroTemplateMetaData ParseMetaCodeToMetaData(string metastring)
    {
        if (string.IsNullOrWhiteSpace(metastring)) return null;
        // Trims the JSON, which normally starts with the space left over from the meta format once
        // the identifier is stripped.
        var parsed = Newtonsoft.Json.JsonConvert.DeserializeObject<clsMacroTemplateMetaData>(metastring.Trim());
        return parsed;
    }


    public clsMacroTemplateMetaData GetFullMetaData()
    {
        return _FullMetaData;
    }

    /// <summary>
    /// Placeholder metadata that names the template: both SName and Header take the parser's sname.
    /// GetEmptyMetaDataItem returns the same object, so base-class callers get it too.
    /// </summary>
    public clsMacroTemplateMetaData GetEmptyMetaData()
    {
        var sname = GetSName();
        return new clsMacroTemplateMetaData()
        {
            SName = sname,
            Header = sname
        };
    }

    /// <summary>
    /// The result is filled even when parsing failed; only the return value tells whether it is
    /// valid.
    /// </summary>
    public bool TryGetFullMetaData(ref clsMacroTemplateMetaData result)
    {
        result = GetFullMetaData();
        return _HasValidMetaData;
    }

    /// <summary>
    /// Gives a new empty list when no valid metadata was parsed.
    /// </summary>
    public List<clsIODKMetaData> GetInputDKs()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.InputDKs;
        return Enumerable.Empty<clsIODKMetaData>().ToList();
    }

    public List<clsIODKMetaData> GetOutputDKs()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.OutputDKs;
        return Enumerable.Empty<clsIODKMetaData>().ToList();
    }

    protected override clsMacroTemplateMetaData GetEmptyMetaDataItem()
    {
        return GetEmptyMetaData();
    }
}
