/*
 * Tells GetTriggers whether the given name is a macro or a macrovorlage.
 */
namespace SiMon_Classes
{
	public enum ManualMacroInvokeType
	{
		macro,
		macrovorlage
	}
}
