namespace SiMon_Classes;

public interface IFormulaMetaDataParser : IMetaDataParserBase<clsFormulaMetaData> 
{
    /// <summary>
    /// Parses and returns the complete metadata from the supplied metastring.
    /// </summary>
    /// <param name="metastring">The metatstring with all necessary tags.</param>
    /// <returns>The new <see cref="clsMacroTemplateMetaData"/> with all found tags and values. If one is missing it will be null or default.</returns>
    clsFormulaMetaData ParseMetaCodeToMetaData(string metastring);
}
