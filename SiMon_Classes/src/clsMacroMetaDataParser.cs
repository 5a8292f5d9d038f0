/*
 * Parses the metadata of a macro built from a template, from either a name and code pair or a
 * clsMacro. Only a meta line on the first line counts, and its JSON is deserialized into
 * clsMacroMetaData. The accessors expose its replacements, macro type, trigger DKs and template
 * name, and fall back to defaults when no valid metadata was parsed.
 */
using System.Collections.Generic;

namespace SiMon_Classes;

public class clsMacroMetaDataParser : clsMetaDataParserBase<clsMacroMetaData>, IMacroMetaDataParser
{
    public clsMacroMetaDataParser(string macroSName, string macrocode, bool parseData = true) :
        base(macroSName, macrocode)
    {
        if (parseData) ParseData();
    }

    /// <summary>
    /// A null macro passes a null name and null code, which ParseData treats as having no metadata.
    /// </summary>
    public clsMacroMetaDataParser(clsMacro macro, bool parseData = true) :
        base(macro?.sName, macro?.MacroText)
    {
        if (parseData) ParseData();
    }

    /// <summary>
    /// Line detection reads the stored code; the macrocode argument is only tested for being blank.
    /// </summary>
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
        }

        if (resultString is null) return false;
        metaDataString = resultString;
        metaDataFoundInLine = foundMetaDataInLine;
        return true;
    }

    protected override clsMacroMetaData ParseMetaStringToMetaData(string metastring)
    {
        return ParseMetaCodeToMetaData(metastring);
    }

    public clsMacroMetaData ParseMetaCodeToMetaData(string metastring)
    {
        if (string.IsNullOrWhiteSpace(metastring)) return null;
        return Newtonsoft.Json.JsonConvert.DeserializeObject<clsMacroMetaData>(metastring);
    }


    public Dictionary<string, clsMacroReplacesMetaData> GetReplaces()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.Replaces;
        return new Dictionary<string, clsMacroReplacesMetaData>();
    }

    /// <summary>
    /// Without valid metadata the type defaults to Templated, the same type the macro generator
    /// writes.
    /// </summary>
    public MetaMacroType GetMetaMacroType()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.MetaMacroType;
        return MetaMacroType.Templated;
    }

    public List<string> GetMacroTriggerDKs()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.MacroTriggerDKs;
        return new List<string>();
    }

    /// <summary>
    /// Null rather than empty when there is no valid metadata.
    /// </summary>
    public string GetMacroTemplate()
    {
        if (_HasValidMetaData && _FullMetaData != null)
            return _FullMetaData.MacroTemplate;
        return null;
    }

    protected override clsMacroMetaData GetEmptyMetaDataItem()
    {
        return new clsMacroMetaData();
    }
}
