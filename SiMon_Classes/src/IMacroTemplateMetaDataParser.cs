namespace SiMon_Classes;

using System.Collections.Generic;

public interface IMacroTemplateMetaDataParser : IMetaDataParserBase<clsMacroTemplateMetaData>
{
	/// <summary>
	/// Parses and returns the complete metadata from the supplied metastring.
	/// </summary>
	/// <param name="metastring">The metatstring with all necessary tags.</param>
	/// <returns>The new <see cref="clsMacroTemplateMetaData"/> with all found tags and values. If one is missing it will be null or default.</returns>
	clsMacroTemplateMetaData ParseMetaCodeToMetaData(string metastring);

	/// <summary>
	/// Gets the input defined input DKs from internal list.
	/// </summary>
	/// <returns>A list with all interface sets (value and description) for the input DKs or an empty list.</returns>
	List<clsIODKMetaData> GetInputDKs();
	/// <summary>
	/// Gets the defined output DKs from the internal list.
	/// </summary>
	/// <returns>A list with all interface sets (value and description) for the output DKs or an empty list.</returns>
	List<clsIODKMetaData> GetOutputDKs();
}
