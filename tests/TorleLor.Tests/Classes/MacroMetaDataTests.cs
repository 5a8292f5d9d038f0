/*
 * Checks the parsers and generators for macro meta lines, the "'Meta: {json}" comment that sits in
 * front of macro code. For templates, the tests cover where that line may sit relative to a
 * "'TriggerDK:" line, how its JSON maps to input and output entries with defaults, renaming,
 * inserting an empty meta line, and the rule check IsValidMetaData. For macros, they cover
 * building meta from a template plus input replacements, reading it back with
 * clsMacroMetaDataParser, and the custom trigger generator's copy line. Each test builds its text
 * from the shared Meta and Body constants.
 */
using SiMon_Classes;

namespace TorleLor.Tests.Classes;

public class MacroTemplateMetaDataTests
{
    // A model template as the server delivers it: the meta line, then the macro body.
    internal const string Meta =
        "'Meta: {\"sname\":\"HP_Model\",\"header\":\"Heat pump\",\"maxMacroInstances\":2," +
        "\"inputDK\":[{\"pname\":\"TSource\",\"header\":\"Source temperature\",\"is_required\":true,\"iotype\":1}," +
        "{\"sname\":\"OUTSIDE_T\",\"is_placeholder\":false,\"iotype\":1,\"position\":1}]," +
        "\"outputDK\":[{\"pname\":\"PEl\",\"dktype\":2,\"iotype\":2}]}";
    /// <summary>
    /// A three-line body; the rename test compares exactly these three lines.
    /// </summary>
    internal const string Body = "Sub Main()\n  SI.MacroWert(\"x\") = 1\nEnd Sub";

    internal static clsMacroVorlage Template(string text) => new() { sName = "HP_Model", MacroText = text };

    [Fact]
    public void Parse_TemplateWithInputsAndOutputs()
    {
        // The text has a TriggerDK line, then the meta line, then the body.
        var parser = new clsMacroTemplateMetaDataParser(Template("'TriggerDK:\n" + Meta + "\n" + Body));

        int line = 0;
        Assert.True(parser.IsMetaDataInCorrectFormat(ref line));
        Assert.Equal(2, line);
        // Both the TriggerDK line and the meta line are left out of the code; line endings are
        // normalised and trailing newlines trimmed before comparing.
        Assert.Equal(Body, parser.MacroCodeWithoutMetaData.ReplaceLineEndings("\n").TrimEnd('\n'));
        Assert.True(parser.HasValidMetaData());
        Assert.True(parser.DoesTriggerDKExists());
        var meta = parser.GetFullMetaData();
        Assert.Equal(("HP_Model", "Heat pump", 2), (meta.SName, meta.Header, meta.MaxMacroInstances));

        var inputs = parser.GetInputDKs();
        // The first input is named by pname and the second by sname.
        Assert.Equal(2, inputs.Count);
        // missing keys take their documented defaults: placeholder, numeric
        Assert.Equal(("TSource", true, true, clsDataKonfig.DataKonfigTyp._Numeric),
            (inputs[0].PName, inputs[0].IsRequired, inputs[0].IsPlaceholder, inputs[0].DKType));
        // The second input sets is_placeholder false and position 1 itself, so no defaults apply
        // to it.
        Assert.Equal(("OUTSIDE_T", false, 1), (inputs[1].SName, inputs[1].IsPlaceholder, inputs[1].Position));
        var output = Assert.Single(parser.GetOutputDKs());
        // The test expects dktype 2 to read as _Bool and iotype 2 as an output.
        Assert.Equal(("PEl", clsDataKonfig.DataKonfigTyp._Bool, IOElementType.Output), (output.PName, output.DKType, output.IOElementType));
    }

    // Where the meta line may sit: line 1, or line 2 under a TriggerDK line; never above it or further down.
    [Theory]
    [InlineData(Meta + "\n" + Body, true, 1, true)]
    [InlineData(Meta + "\n'TriggerDK:\n" + Body, false, -1, false)]
    [InlineData(Body + "\n" + Meta, false, -1, false)]
    [InlineData("'Meta: {not json\n" + Body, true, 1, false)]
    public void Parse_MetaLinePlacement(string text, bool correct, int expectedLine, bool valid)
    {
        var parser = new clsMacroTemplateMetaDataParser("HP_Model", text);

        int line = 0;
        Assert.Equal(correct, parser.IsMetaDataInCorrectFormat(ref line));
        Assert.Equal(expectedLine, line);
        // HasMetaData finds the meta line wherever it sits, while HasValidMetaData also needs
        // correct placement and readable JSON.
        Assert.True(parser.HasMetaData());
        Assert.Equal(valid, parser.HasValidMetaData());
        // Without valid meta there are no entries, rather than partly read ones.
        if (!valid) Assert.Empty(parser.GetInputDKs());
    }

    [Fact]
    public void Rename_RewritesMetaLineAndKeepsCode_ReparsesSame()
    {
        var template = Template("'TriggerDK:\n" + Meta + "\n" + Body);
        var before = new clsMacroTemplateMetaDataParser(template).GetFullMetaData();

        // SetIdentifier rewrites the sname inside the template's meta line.
        template.SetIdentifier("HP_Model_2");

        Assert.Equal("HP_Model_2", template.GetIdentifier());
        var lines = clsMacroTemplateMetaDataParser.GetMacroCodeLines(template.MacroText);
        Assert.Equal("'TriggerDK:", lines[0]);
        // The TriggerDK line stays at index 0 and the meta line at index 1, so the body's three
        // lines are indexes 2 to 4.
        Assert.Equal(Body.Split('\n'), lines[2..5]);
        var after = new clsMacroTemplateMetaDataParser(template);
        Assert.True(after.HasValidMetaData());
        var meta = after.GetFullMetaData();
        Assert.Equal("HP_Model_2", meta.SName);
        // Giving the earlier metadata the new name lets Equals check that renaming changed nothing
        // else.
        before.SName = "HP_Model_2";
        Assert.True(before.Equals(meta));
    }

    [Fact]
    public void GenerateTemplateCode_NoMeta_InsertsEmptyMetaUnderTriggerDK()
    {
        // The text has a TriggerDK line but no meta line.
        var parser = new clsMacroTemplateMetaDataParser("HP_Model", "'TriggerDK:\n" + Body);
        string code = null;

        Assert.True(new clsMacroMetaDataGenerator(parser).TryGenerateFullMacroTemplateCode(ref code));

        var lines = clsMacroTemplateMetaDataParser.GetMacroCodeLines(code);
        Assert.Equal("'TriggerDK:", lines[0]);
        // The generated meta line goes in at index 1, which moves the body's first line to index
        // 2.
        Assert.Equal("Sub Main()", lines[2]);
        var reparsed = new clsMacroTemplateMetaDataParser("HP_Model", code);
        Assert.True(reparsed.HasValidMetaData());
        // With no meta given, both sname and header take the template name.
        Assert.Equal(("HP_Model", "HP_Model"), (reparsed.GetFullMetaData().SName, reparsed.GetFullMetaData().Header));
    }

    [Fact]
    public void GenerateTemplateCode_MisplacedMeta_Refused()
    {
        var parser = new clsMacroTemplateMetaDataParser("HP_Model", Body + "\n" + Meta);
        // Starting from "x" shows that refusal clears the output to null, rather than leaving it
        // unchanged.
        string code = "x";

        Assert.False(new clsMacroMetaDataGenerator(parser).TryGenerateFullMacroTemplateCode(ref code));
        Assert.Null(code);
    }

    // Each rule of the template and of its IO entries; the first failing entry's reason is reported.
    [Theory]
    [InlineData("{\"sname\":\"T\",\"inputDK\":[{\"pname\":\"A\",\"is_required\":true}],\"outputDK\":[{\"sname\":\"B\",\"is_placeholder\":false}]}", null)]
    [InlineData("{\"sname\":\" \"}", "No valid sname")]
    [InlineData("{\"sname\":\"T\",\"inputDK\":[{\"pname\":\"A\"},{\"is_required\":true}]}", "Input is required and placeholder, so pname has to be set")]
    [InlineData("{\"sname\":\"T\",\"outputDK\":[{\"pname\":\"B\",\"is_placeholder\":false}]}", "Placeholder is set to false, so sname has to be set")]
    [InlineData("{\"sname\":\"T\",\"inputDK\":[{\"pname\":\"A\",\"dktype\":0}]}", "No valid data type")]
    public void IsValidMetaData_ReportsFirstBrokenRule(string json, string? expected)
    {
        var parser = new clsMacroTemplateMetaDataParser("T", "'Meta: " + json);
        // Parsing only checks the JSON; the rules are checked separately by IsValidMetaData.
        Assert.True(parser.HasValidMetaData());

        var result = parser.GetFullMetaData().IsValidMetaData();

        // The result is a two-case union: the valid case maps to null and the invalid case to its
        // message.
        Assert.Equal(expected, result.Match(_ => null, invalid => invalid.Message));
        // Every failure, including the template's own blank sname, carries a non-null Item.
        if (expected != null) Assert.NotNull(result.AsT1.Item);
    }
}

public class MacroMetaDataTests
{
    [Fact]
    public void GenerateMacroMeta_WithReplacements_ParsesBack()
    {
        var template = MacroTemplateMetaDataTests.Template(MacroTemplateMetaDataTests.Meta + "\n" + MacroTemplateMetaDataTests.Body);
        var generator = new clsMacroMetaDataGenerator(new clsMacroTemplateMetaDataParser(template));
        var id = Guid.NewGuid();
        generator.UpdateMacroConfigID(id);

        Assert.True(generator.AddOrUpdateInputReplacement("TSource", "DK_OLD", clsDataKonfig.DataKonfigTyp._Numeric));
        // A second replacement for the same input overwrites the first, leaving one entry with
        // DK_SOURCE.
        Assert.True(generator.AddOrUpdateInputReplacement("TSource", "DK_SOURCE", clsDataKonfig.DataKonfigTyp._Numeric));
        // The macro text holds only the generated meta string, with no body.
        var macro = new clsMacro { sName = "M1", MacroText = generator.GenerateMacroMetaDataString() };

        var parser = new clsMacroMetaDataParser(macro);
        Assert.True(parser.HasValidMetaData());
        // A macro generated from a template parses back as Templated, naming that template.
        Assert.Equal(MetaMacroType.Templated, parser.GetMetaMacroType());
        Assert.Equal("HP_Model", parser.GetMacroTemplate());
        Assert.Equal(id.ToString(), parser.GetFullMetaData().ID);
        var replace = Assert.Single(parser.GetReplaces());
        Assert.Equal("TSource", replace.Key);
        Assert.Equal(("DK_SOURCE", MetaValueInputType.DataKonfig), (replace.Value.Value, replace.Value.InputType));
    }

    // Only named placeholder inputs can be replaced: not fixed inputs, outputs or unknown names.
    [Theory]
    [InlineData("OUTSIDE_T")]
    [InlineData("PEl")]
    [InlineData("tsource")]
    public void AddInputReplacement_NotAReplaceableInput_Refused(string name)
    {
        var parser = new clsMacroTemplateMetaDataParser("HP_Model", MacroTemplateMetaDataTests.Meta);
        var generator = new clsMacroMetaDataGenerator(parser);

        Assert.False(generator.AddOrUpdateInputReplacement(name, "DK", clsDataKonfig.DataKonfigTyp._Numeric));
        Assert.Empty(generator.GenerateMacroMetaData().Replaces);
    }

    [Fact]
    public void MacroParser_MetaNotOnFirstLine_FallsBackToDefaults()
    {
        // A lowercase "'meta:" line under a comment line is not accepted as valid meta.
        var parser = new clsMacroMetaDataParser("M1", "' comment\n'meta: {\"macrotemplate\":\"HP_Model\",\"metamacrotype\":1}");

        Assert.False(parser.HasValidMetaData());
        Assert.Equal(MetaMacroType.Templated, parser.GetMetaMacroType());
        // The macro type falls back to Templated and the template name to null, ignoring the
        // metamacrotype in that line.
        Assert.Null(parser.GetMacroTemplate());
    }

    [Fact]
    public void CustomTriggerMacro_GeneratesCopyLine_ParsesBack()
    {
        var id = Guid.NewGuid();
        var generator = new clsCustomTriggerMacroMetaDataGenerator();
        generator.UpdateMacroConfigID(id);
        // The source DK passed with true is expected back among the trigger DKs.
        generator.SetValueSourceDataKonfig("DK_SOURCE", true);
        generator.SetValueTargetDataKonfig("DK_TARGET");
        string code = null;

        Assert.True(generator.TryGenerateFullMacroCode(ref code));

        var parser = new clsMacroMetaDataParser("M1", code);
        Assert.Equal("SI.MacroWert(\"DK_TARGET\") = SI.MacroWert(\"DK_SOURCE\")", parser.GetMacroCodeLines()[1]);
        Assert.True(parser.HasValidMetaData());
        Assert.Equal(MetaMacroType.CustomMacro, parser.GetMetaMacroType());
        Assert.Equal(new[] { "DK_SOURCE" }, parser.GetMacroTriggerDKs());
        Assert.Equal(id.ToString(), parser.GetFullMetaData().ID);
    }

    [Fact]
    public void CustomTriggerMacro_NoTarget_OnlyMetaLine()
    {
        var generator = new clsCustomTriggerMacroMetaDataGenerator();
        // With false, the source DK is not listed as a trigger.
        generator.SetValueSourceDataKonfig("DK_SOURCE", false);
        string code = null;

        Assert.True(generator.TryGenerateFullMacroCode(ref code));

        var parser = new clsMacroMetaDataParser("M1", code);
        // Without a target there is no copy line, so the meta line is all the code.
        Assert.Single(parser.GetMacroCodeLines());
        Assert.Empty(parser.GetMacroTriggerDKs());
    }
}
