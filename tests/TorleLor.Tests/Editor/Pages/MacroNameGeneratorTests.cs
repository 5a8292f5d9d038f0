/*
 * Tests the macro short-name generators used by the editor. Regular names follow xEDT_, then the
 * template name, then a five-digit counter that continues after the highest counter among cached
 * macros whose meta line names the same template. Trigger names join the source and target after S
 * and T markers. A separate name service builds type-based names with a random hex suffix, and
 * falls back to a random name when the type gives no valid identifier.
 */
using System.Reflection;
using SiMon_Classes;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Utility;

namespace TorleLor.Tests.Editor.Pages;

public class MacroNameGeneratorTests
{
    // A cached macro as the evaluator writes it: its meta line names its template.
    private static clsMacro MacroOf(clsMacroVorlage template, string sName)
    {
        // The generator writes a meta line from the template with a fresh config id, so the cached
        // macro is tied to its template through its text rather than its name.
        var generator = new clsMacroMetaDataGenerator(new clsMacroTemplateMetaDataParser(template));
        generator.UpdateMacroConfigID(Guid.NewGuid());
        return new clsMacro { sName = sName, MacroText = generator.GenerateMacroMetaDataString() };
    }

    // GetInstance keeps the first cache it is given for the whole process, so the numbering tests
    // build their own instance over their own cache.
    private static IEditorMacroSNameGenerator Over(clsCacheBase cache)
        => (IEditorMacroSNameGenerator)Activator.CreateInstance(typeof(EditorMacroSNameGenerator), BindingFlags.NonPublic | BindingFlags.Instance, null, [cache], null)!;

    [Fact]
    public void EditorMacroSName_ContinuesAfterHighestOfSameTemplate()
    {
        var other = new clsMacroVorlage { sName = "PV_Model", MacroText = PageFixture.TemplateText.Replace("HP_Model", "PV_Model") };
        var cache = new DummyCache();
        cache.CachedMacros.Add(MacroOf(PageFixture.Template, "xEDT_HP_Model_00012"));
        cache.CachedMacros.Add(MacroOf(PageFixture.Template, "xEDT_HP_Model_00003"));
        // Distractors: a name outside the pattern, a higher counter under another template, and an
        // xEDT name whose text has no meta line; none of them may raise the HP_Model counter above
        // 12.
        cache.CachedMacros.Add(MacroOf(PageFixture.Template, "HandWritten_99999"));
        cache.CachedMacros.Add(MacroOf(other, "xEDT_PV_Model_00040"));
        cache.CachedMacros.Add(new clsMacro { sName = "xEDT_HP_Model_00050", MacroText = "Sub Main()\nEnd Sub" });
        var generator = Over(cache);

        // 12 is the highest matching counter, so the next name gets 13; the second call gives 14,
        // showing the generator remembers what it issued.
        Assert.Equal("xEDT_HP_Model_00013", generator.GenerateEditorMacroSName(PageFixture.Template));
        Assert.Equal("xEDT_HP_Model_00014", generator.GenerateEditorMacroSName(PageFixture.Template));
        Assert.Equal("xEDT_PV_Model_00041", generator.GenerateEditorMacroSName(other));
        // A template with no cached macros starts at 00000.
        Assert.Equal("xEDT_Pump_00000", generator.GenerateEditorMacroSName(new clsMacroVorlage { sName = "Pump" }));
        Assert.True(generator.IsEditorRegularMacroSName("xEDT_HP_Model_00014"));
    }

    [Fact]
    public void TriggerMacroSName_PatternAndRecognition()
    {
        var generator = EditorMacroSNameGenerator.GetInstance(new DummyCache());

        var name = generator.GenerateTriggerMacroSName("M1_PEl", "HP.POWER");

        // Source and target are inserted as given, dot included.
        Assert.Equal("xTRG_SM1_PEl_THP.POWER", name);
        Assert.True(generator.IsEditorTriggerMacroSName(name));
        Assert.False(generator.IsEditorRegularMacroSName(name));
        // whole-name match only
        Assert.False(generator.IsEditorMacroSName("xTRG_SM-1_TB"));
        Assert.False(generator.IsEditorMacroSName("copy_xEDT_HP_Model_00001"));
        // A second GetInstance with another cache returns the same object.
        Assert.Same(generator, EditorMacroSNameGenerator.GetInstance(new DummyCache()));
    }

    [Fact]
    public void NameService_TypeBasedUniqueNames_FallbackForInvalidType()
    {
        var service = new EditorNameGeneratorService();
        string Name(string sName) => service.GenerateEditorMacroSName(new clsMacroVorlage { sName = sName });

        var first = Name("heat pump-2");
        // The spaces and the hyphen are dropped and the words capitalised; the random 8-hex-digit
        // suffix makes a second call differ.
        Assert.Matches("^HeatPump2_[0-9a-f]{8}$", first);
        Assert.NotEqual(first, Name("heat pump-2"));
        // a leading digit gives no valid identifier: random 11-character name instead
        Assert.Matches("^[a-z0-9]{11}$", Name("04 SetPar"));
        Assert.Matches("^[a-z0-9]{11}$", Name(" "));
    }
}
