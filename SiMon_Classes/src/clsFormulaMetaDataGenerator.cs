/*
 * Produces formula code that carries one metadata line holding a formula config ID. The
 * constructor reads an IFormulaMetaDataParser once and decides three things: whether metadata may
 * be written, on which 1-based line, and whether that line replaces an existing meta line or goes
 * in before the line already there. UpdateFormulaConfigID can change the ID afterwards.
 * TryGenerateFullFormulaCode then reads the parser's lines again and rebuilds the code with the
 * serialized meta line in place.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SiMon_Classes;

public class clsFormulaMetaDataGenerator : IFormulaMetaDataGenerator
{
    /// <summary>
    /// The lowercase prefix is still recognised by the parsers, because they compare the meta
    /// identifier case-insensitively.
    /// </summary>
    private const string _MetaFormat = "'meta: {0}"; // 0 is Metadata json string
    internal readonly IFormulaMetaDataParser _Parser;
    internal readonly List<string> _MacroCodeLines = new();
    /// <summary>
    /// 1-based target line for the meta line.
    /// </summary>
    internal readonly int _MetaDataCodeLine;
    internal readonly CodeLineBehaviour _MetaDataCodeLineBehaviour;
    internal string _FormulaConfigID = "";
    /// <summary>
    /// False when a meta line exists but not where the parser expects it; generation then refuses
    /// to write.
    /// </summary>
    internal bool _AllowSettingMetaData;

    public clsFormulaMetaDataGenerator(IFormulaMetaDataParser parser, clsFormulaMetaData existingMetaData = null)
    {
        if (parser is null) throw new ArgumentNullException();
        _Parser = parser;
        bool isMacroSet = TrySetCodeLines(parser);
        if (!isMacroSet)
        {
            throw new ArgumentException("Could not set macro code lines");
        }

        var dkExists = parser.DoesTriggerDKExists();
        var hasMetaData = parser.HasMetaData();
        int foundMetaInLine = -1;
        var isCorrectFormat = parser.IsMetaDataInCorrectFormat(ref foundMetaInLine);

        // A metadata object passed in by the caller, when given, wins over whatever the parser
        // found.
        clsFormulaMetaData getMetaDataOrExisting(clsFormulaMetaData meta) => existingMetaData ?? meta;


        if (hasMetaData)
        {
            //invalid metadata, but in correct format
            if (isCorrectFormat)
            {
                // Only a well-formed meta line gets a target line and Replace behaviour; the
                // resolved metadata itself is not kept here, only its ID is kept and written later.
                var fullMeta = getMetaDataOrExisting(parser.GetFullMetaData());
                _FormulaConfigID = fullMeta?.ID ?? "";
                _MetaDataCodeLine = foundMetaInLine;
                _MetaDataCodeLineBehaviour = CodeLineBehaviour.Replace;
                _AllowSettingMetaData = true;
            }
            else
            {
                var emptyMeta = getMetaDataOrExisting(parser.GetEmptyMetaData());
                _AllowSettingMetaData = false;
            }
        }
        else
        {
            // empty metadata, not found
            var emptyMeta = getMetaDataOrExisting(parser.GetEmptyMetaData());
            _FormulaConfigID = emptyMeta?.ID ?? "";
            _AllowSettingMetaData = true;
            _MetaDataCodeLine = dkExists ? 2 : 1;
            _MetaDataCodeLineBehaviour = CodeLineBehaviour.Add;
        }
    }


    private bool TrySetCodeLines(IFormulaMetaDataParser parser)
    {
        var lines = parser?.GetMacroCodeLines();
        if (lines is null) return false;
        _MacroCodeLines.AddRange(lines);
        return true;
    }



    public void UpdateFormulaConfigID(string id)
    {
        _FormulaConfigID = id;
    }

    public string GenerateFormulaMetaDataString()
    {
        var meta = GenerateFormulaMetaData();
        var metaString = Newtonsoft.Json.JsonConvert.SerializeObject(meta);
        if (string.IsNullOrWhiteSpace(metaString)) return null;
        return string.Format(_MetaFormat, metaString);
    }

    public clsFormulaMetaData GenerateFormulaMetaData()
    {
        var meta = new clsFormulaMetaData()
        {
            ID = _FormulaConfigID
        };
        return meta;
    }


    public bool TryGenerateFullFormulaCode(ref string output)
    {
        output = null;
        if (!_AllowSettingMetaData) return false;
        var sb = new StringBuilder();
        // Example with Add and a TriggerDK line: lines ["'TriggerDK: x", "a"] give index 1, so the
        // output is the TriggerDK line, the meta line, then "a". With Replace and a meta line
        // found at 1, index 0 swaps the old meta line for the new one.
        var lineIndexForInsertion = _MetaDataCodeLine - 1; // 0 based
        var lines = _Parser.GetMacroCodeLines();
        var metaCode = GenerateFormulaMetaDataString();
        var numberOfLines = lines.Length;
        for (int i = 0; i <= numberOfLines - 1; i++)
        {
            // Replace drops the old meta line; Add keeps the original line after the new meta
            // line. If the target index is past the end, the meta line is written after the loop.
            if (i == lineIndexForInsertion)
            {
                sb.AppendLine(metaCode);
                if (_MetaDataCodeLineBehaviour == CodeLineBehaviour.Add) sb.AppendLine(lines[i]);
                continue;
            }

            sb.AppendLine(lines[i]);
        }
        if (lineIndexForInsertion >= numberOfLines) sb.AppendLine(metaCode);


        output = sb.ToString();
        return true;
    }
}
