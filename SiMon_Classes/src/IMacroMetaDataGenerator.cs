namespace SiMon_Classes;

public interface IMacroMetaDataGenerator
{
	/// <summary>
	/// Updates the metadata III (configID).
	/// </summary>
	/// <param name="id">The new id.</param>
	void UpdateMacroConfigID(string id);
	/// <summary>
	/// Updates the metadata III (configID).
	/// </summary>
	/// <param name="id">The new id.</param>
	void UpdateMacroConfigID(Guid id);

	/// <summary>
	/// Adds or updates an replacement definition by given input.
	/// <para>Replacement definitions are shown in the macro editor UI and will be replaced by the corresponding datakonfig.</para>
	/// </summary>
	/// <param name="inputIdentifier">The replace declaration used in the code part</param>
	/// <param name="replacementValue">The SName of the datakonfig that replaces the declaration.</param>
	/// <param name="dataType">The <see cref="clsMacroReplacesMetaData.InputType"/> value.</param>
	/// <param name="replacementType">The <see cref="clsMacroReplacesMetaData.ReplacementType"/> value.</param>
	/// <returns><le>true</le> if method successfully changed or added a replacement. <le>false</le> otherwise.</returns>
	bool AddOrUpdateInputReplacement(string inputIdentifier, string replacementValue, clsDataKonfig.DataKonfigTyp dataType, MetaValueInputType replacementType = MetaValueInputType.DataKonfig);

	string GenerateMacroTemplateMetaDataString();
	clsMacroTemplateMetaData GenerateMacroTemplateMetaData();

	bool TryGenerateFullMacroTemplateCode(ref string output);

	public string GenerateMacroMetaDataString();
	public clsMacroMetaData GenerateMacroMetaData();

	public bool TryGenerateFullMacroCode(ref string output);
}
