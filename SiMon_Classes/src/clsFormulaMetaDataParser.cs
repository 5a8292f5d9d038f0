/*
 * Parses formula metadata from a formula's name and text, using the detection and parsing flow of
 * the base parser. A meta line is recognised only as the first line. Its JSON is deserialized into
 * clsFormulaMetaData, and blank JSON yields null.
 */
namespace SiMon_Classes;


public class clsFormulaMetaDataParser : clsMetaDataParserBase<clsFormulaMetaData>, IFormulaMetaDataParser
{
    public clsFormulaMetaDataParser(clsFormel formula, bool parseData = true) :
        base(formula.sName, formula.formel)
    {
        if (parseData) ParseData();
    }

    public clsFormulaMetaData ParseMetaCodeToMetaData(string metastring)
    {
        if (string.IsNullOrWhiteSpace(metastring)) return null;
        return Newtonsoft.Json.JsonConvert.DeserializeObject<clsFormulaMetaData>(metastring);
    }

    protected override clsFormulaMetaData ParseMetaStringToMetaData(string metastring)
    {
        return ParseMetaCodeToMetaData(metastring);
    }


    protected override clsFormulaMetaData GetEmptyMetaDataItem()
    {
        return new clsFormulaMetaData();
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
        }

        if (resultString is null) return false;
        metaDataString = resultString;
        metaDataFoundInLine = foundMetaDataInLine;
        return true;
    }
}
