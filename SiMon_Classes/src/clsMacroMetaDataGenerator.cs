/*
 * Builds two kinds of metadata output from one parsed macro template. For the template itself, it
 * keeps a deep-cloned working copy of the template metadata and writes it back into the template
 * code as a meta line, the same way the formula generator does. For a macro derived from the
 * template, it collects input replacements keyed by placeholder name. It then emits a macro meta
 * line with the template's sname, the config ID and those replacements. UpdateMacroConfigID and
 * AddOrUpdateInputReplacement may be called in any order before generating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SiMon_Classes;

public class clsMacroMetaDataGenerator : IMacroMetaDataGenerator
{
    private const string _MetaFormat = "'meta: {0}"; // 0 is Metadata json string
    internal readonly IMacroTemplateMetaDataParser _Parser;
    /// <summary>
    /// All input DKs of the chosen metadata, refreshed each time a working copy is built.
    /// </summary>
    internal readonly List<clsIODKMetaData> _AvailableInputs = new List<clsIODKMetaData>();
    /// <summary>
    /// The subset of inputs that may receive a replacement; see IsIOAReplaceableInput.
    /// </summary>
    internal readonly List<clsIODKMetaData> _ReplaceableInputs = new List<clsIODKMetaData>();
    /// <summary>
    /// One replacement per input PName; a later replacement for the same PName overwrites the
    /// earlier one.
    /// </summary>
    internal readonly Dictionary<string, clsMacroReplacesMetaData> _MacroReplaces = new();
    internal readonly List<string> _MacroCodeLines = new();
    internal readonly int _MetaDataCodeLine;
    internal readonly CodeLineBehaviour _MetaDataCodeLineBehaviour;
    internal string _MacroConfigID = "";
    /// <summary>
    /// Built with DeepClone from the chosen metadata and serialized by
    /// GenerateMacroTemplateMetaDataString.
    /// </summary>
    internal clsMacroTemplateMetaData _WorkingMetaDataCopyForTemplate;

    internal bool _AllowSettingMetaData;

    public clsMacroMetaDataGenerator(IMacroTemplateMetaDataParser parser, clsMacroTemplateMetaData existingMetaData = null)
    {
        if (parser is null) throw new ArgumentNullException();
        _Parser = parser;
        bool isMacroSet = TrySetMacroCodeLines(parser);
        if (!isMacroSet)
        {
            throw new ArgumentException("Could not set macro code lines");
        }

        var dkExists = parser.DoesTriggerDKExists();
        var hasMetaData = parser.HasMetaData();
        int foundMetaInLine = -1;
        var isCorrectFormat = parser.IsMetaDataInCorrectFormat(ref foundMetaInLine);

        clsMacroTemplateMetaData getMetaDataOrExisting(clsMacroTemplateMetaData meta) => existingMetaData ?? meta;


        if (hasMetaData)
        {
            //invalid metadata, but in correct format
            if (isCorrectFormat)
            {
                // A metadata object passed in by the caller, when given, overrides the parsed one;
                // the working copy is built from whichever wins.
                var fullMeta = getMetaDataOrExisting(parser.GetFullMetaData());
                GenerateWorkingCopyFromMetaData(fullMeta);
                _MetaDataCodeLine = foundMetaInLine;
                _MetaDataCodeLineBehaviour = CodeLineBehaviour.Replace;
                _AllowSettingMetaData = true;
            }
            else
            {
                // A misplaced meta line still yields a working copy so inputs can be listed, but
                // template code generation is refused.
                var emptyMeta = getMetaDataOrExisting(parser.GetEmptyMetaData());
                GenerateWorkingCopyFromMetaData(emptyMeta);
                _AllowSettingMetaData = false;
            }
        }
        else
        {
            // empty metadata, not found

            var emptyMeta = getMetaDataOrExisting(parser.GetEmptyMetaData());
            GenerateWorkingCopyFromMetaData(emptyMeta);
            _AllowSettingMetaData = true;
            _MetaDataCodeLine = dkExists ? 2 : 1;
            _MetaDataCodeLineBehaviour = CodeLineBehaviour.Add;
            // The early return means the null check below only covers the two branches where a
            // meta line exists.
            return;
        }

        if (_WorkingMetaDataCopyForTemplate == null) throw new ArgumentException("Could not create working metadata copy");
    }

    private bool TrySetMacroCodeLines(IMacroTemplateMetaDataParser parser)
    {
        var lines = parser?.GetMacroCodeLines();
        if (lines is null) return false;
        _MacroCodeLines.AddRange(lines);
        return true;
    }

    /// <summary>
    /// An input qualifies only if it is of Input type, is marked as a placeholder and has a
    /// non-blank PName, because replacements are matched by PName.
    /// </summary>
    private static bool IsIOAReplaceableInput(clsIODKMetaData ioItem)
    {
        if (ioItem.IOElementType != IOElementType.Input) return false;
        if (!ioItem.IsPlaceholder) return false;
        if (string.IsNullOrWhiteSpace(ioItem.PName)) return false;
        return true;
    }
    private void GenerateWorkingCopyFromMetaData(clsMacroTemplateMetaData metaData)
    {
        _WorkingMetaDataCopyForTemplate = metaData.DeepClone();
        var inputs = metaData.InputDKs;
        var replaceable = inputs.Where(x => IsIOAReplaceableInput(x)).ToList();
        _AvailableInputs.Clear();
        _AvailableInputs.AddRange(inputs);
        _ReplaceableInputs.Clear();
        _ReplaceableInputs.AddRange(replaceable);
    }

    public void UpdateMacroConfigID(string id)
    {
        _MacroConfigID = id;
    }
    public void UpdateMacroConfigID(System.Guid id)
    {
        _MacroConfigID = id.ToString();
    }

    /// <summary>
    /// Matches the identifier against PName with case-sensitive ordinal equality. When no
    /// replaceable input matches, it traces and returns false. Otherwise it stores or overwrites
    /// the replacement for that identifier and returns true.
    /// </summary>
    public bool AddOrUpdateInputReplacement(string inputIdentifier, string replacementValue, clsDataKonfig.DataKonfigTyp dataType, MetaValueInputType replacementType = MetaValueInputType.DataKonfig)
    {
        var inputToReplace = _ReplaceableInputs.FirstOrDefault(x => x.PName.Equals(inputIdentifier));
        if (inputToReplace == null)
        {
            System.Diagnostics.Trace.TraceInformation($"Cannot replace sname for input {inputIdentifier}, because PName was not set");
            return false;
        }

        var replace = new clsMacroReplacesMetaData()
        {
            ValueType = dataType,
            InputType = replacementType,
            Value = replacementValue
        };
        if (_MacroReplaces.ContainsKey(inputIdentifier))
        {
            _MacroReplaces[inputIdentifier] = replace;
        }
        else
        {
            _MacroReplaces.Add(inputIdentifier, replace);
        }

        return true;
    }

    public string GenerateMacroTemplateMetaDataString()
    {
        var metaString = Newtonsoft.Json.JsonConvert.SerializeObject(_WorkingMetaDataCopyForTemplate);
        if (string.IsNullOrWhiteSpace(metaString)) return null;
        return string.Format(_MetaFormat, metaString);
    }

    public clsMacroTemplateMetaData GenerateMacroTemplateMetaData()
    {
        // Returns the working copy itself, so changes made to the result show up in later template
        // strings.
        return _WorkingMetaDataCopyForTemplate;
    }

    public bool TryGenerateFullMacroTemplateCode(ref string output)
    {
        output = null;
        if (!_AllowSettingMetaData) return false;
        var sb = new StringBuilder();
        // Same insertion scheme as the formula generator: Add writes the meta line before the
        // original line at that index, Replace writes it in place of that line, and an index past
        // the end appends it.
        var lineIndexForInsertion = _MetaDataCodeLine - 1; // 0 based
        var lines = _Parser.GetMacroCodeLines();
        var metaCode = GenerateMacroTemplateMetaDataString();
        var numberOfLines = lines.Length;
        for (int i = 0; i <= numberOfLines - 1; i++)
        {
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

    public string GenerateMacroMetaDataString()
    {
        var meta = GenerateMacroMetaData();
        var metaString = Newtonsoft.Json.JsonConvert.SerializeObject(meta);
        if (string.IsNullOrWhiteSpace(metaString)) return null;
        return string.Format(_MetaFormat, metaString);
    }

    /// <summary>
    /// The macro records its template by the parser's sname and is always marked Templated.
    /// </summary>
    public clsMacroMetaData GenerateMacroMetaData()
    {
        var meta = new clsMacroMetaData()
        {
            ID = _MacroConfigID,
            MacroTemplate = _Parser.GetSName(),
            MetaMacroType = MetaMacroType.Templated
        };
        foreach (var item in _MacroReplaces)
        {
            meta.Replaces.Add(item.Key, item.Value);
        }
        return meta;
    }

    /// <summary>
    /// The output is only the formatted macro meta line, not full macro code; the method returns
    /// false when serialization gave a blank string.
    /// </summary>
    public bool TryGenerateFullMacroCode(ref string output)
    {
        output = GenerateMacroMetaDataString();
        return !string.IsNullOrWhiteSpace(output);
    }
}
