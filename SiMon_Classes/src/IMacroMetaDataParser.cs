namespace SiMon_Classes;

public interface IMacroMetaDataParser : IMetaDataParserBase<clsMacroMetaData>
{
	/// <summary>
	/// Parses and returns the complete metadata from the supplied metastring.
	/// </summary>
	/// <param name="metastring">The metatstring with all necessary tags.</param>
	/// <returns>The new <see cref="clsMacroTemplateMetaData"/> with all found tags and values. If one is missing it will be null or default.</returns>
	clsMacroMetaData ParseMetaCodeToMetaData(string metastring);

	/// <summary>
	/// Gets all defined replaces from the internal Dictionary.
	/// </summary>
	/// <returns>A <see cref="Dictionary{TKey, TValue}"/> with 'key = replacement definition' and 'value = replacement value (SName of DK)'.</returns>
	Dictionary<string, clsMacroReplacesMetaData> GetReplaces();
	/// <summary>
	/// Gets the type of macro.
	/// </summary>
	/// <returns></returns>
	MetaMacroType GetMetaMacroType();
	/// <summary>
	/// Returns all datakonfigs, that trigger the current macro, as a list of strings.
	/// </summary>
	/// <returns>The result or an empty list.</returns>
	List<string> GetMacroTriggerDKs();
	/// <summary>
	/// Returns the macro code of the macro.
	/// </summary>
	/// <returns>The macro code contained in an metadata II (macro template name) tag.</returns>
	string GetMacroTemplate();
}
