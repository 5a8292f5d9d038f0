namespace SiMon_Classes;

public interface IMacroTriggerParserService
{
    /// <summary>
    /// Returns true if the macro - based on its metadata tag - does have any triggers.
    /// </summary>
    public bool HasTriggers(clsMacro item);

    /// <summary>
    /// Returns true if the macro vorlage - based on its metadata tag - does have any triggers.
    /// </summary>
    public bool HasTriggers(clsMacroVorlage item);

    /// <summary>
    /// Parses the macro code for metadata, that contains DK triggers and returns an list of these triggers.
    /// <para>Does also Replace isTrigger-replacements with it's actual value.</para>
    /// </summary>
    /// <param name="macroName"></param>
    /// <param name="macroType"></param>
    /// <returns>A list with all metadata tag defined triggers. Can return an empty list.</returns>
    public List<string> GetTriggers(string macroName, ManualMacroInvokeType macroType);
    /// <summary>
    /// Parses the macro codefor metadata, that contains DK triggers and returns an list of these triggers.
    /// <para>Does also Replace isTrigger-replacements with it's actual value.</para>
    /// </summary>
    /// <param name="item">The macro.</param>
    public List<string> GetTriggers(clsMacro item);
    /// <summary>
    /// Parses the macro codefor metadata, that contains DK triggers and returns an list of these triggers.
    /// <para>Does also Replace isTrigger-replacements with it's actual value.</para>
    /// </summary>
    /// <param name="item">The macro template.</param>
    /// <returns></returns>
    public List<string> GetTriggers(clsMacroVorlage item);
}
