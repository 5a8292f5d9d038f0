namespace SiMon_Classes;

public interface IMetaDataParserBase
{
	/// <summary>
	/// Checks the macro code and parses the first two lines for any available metadata.
	/// <para>Checks for correctness of all metadata II tags.</para>
	/// </summary>	
	void ParseData();

	/// <summary>
	/// Returns true if the macro - based on its metadata tag - has defined trigger datakonfigs.
	/// </summary>
	bool DoesTriggerDKExists();
	/// <summary>
	/// Returns true if the object has metadata (the first two lines must exist).
	/// </summary>
	bool HasMetaData();
	/// <summary>
	/// Returns true, if metadata exists and is in the correct format (<le>meta:dksname `; type=td</le> or <le>meta:dksname; type=e</le>).
	/// </summary>
	/// <param name="foundInLine">Index of the weird metadata tag.</param>
	bool IsMetaDataInCorrectFormat(ref int foundInLine);
	/// <summary>
	/// Returns true if the object has metadata in the correct format and all tags are existing.
	/// <para>Only relevant metadata tags are checked (td if isTrigger is used), not all tags!</para>
	/// </summary>
	bool HasValidMetaData();

	/// <summary>
	/// Gets the SName value.
	/// </summary>
	string GetSName();
	/// <summary>
	/// Returns the complete macro code without metadata lines.
	/// </summary>
	string GetMacroCode();
	/// <summary>
	/// Returns the macro code as string array, splitted on newline character.
	/// </summary>
	string[] GetMacroCodeLines();
}

public interface IMetaDataParserBase<T> : IMetaDataParserBase
{
	/// <summary>
	/// Returns the full metadata as object.
	/// </summary>
	/// <returns>The full metadata object.</returns>
	T GetFullMetaData();
	/// <summary>
	/// Gets an empty object of parser metadata T.
	/// </summary>
	/// <returns></returns>
	T GetEmptyMetaData();

	/// <summary>
	/// Tries to get full metadata and returns true when successful.
	/// <para>Returns default otherwise.</para>
	/// </summary>
	/// <param name="result">Must be supplied as instance.</param>
	/// <returns><le>true</le> if lines contains metadata, <le>false</le> otherwise.</returns>
	bool TryGetFullMetaData(ref T result);
}
