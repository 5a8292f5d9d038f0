/*
 * Contract for building formula metadata, as an object or a string, and the full formula code,
 * with a config ID setter.
 */
namespace SiMon_Classes;

using System.Runtime.CompilerServices;

public interface IFormulaMetaDataGenerator
{
	public void UpdateFormulaConfigID(string id);
	public string GenerateFormulaMetaDataString();
	public clsFormulaMetaData GenerateFormulaMetaData();

	public bool TryGenerateFullFormulaCode(ref string output);
}
