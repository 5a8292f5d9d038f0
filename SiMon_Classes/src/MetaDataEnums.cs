/*
 * MetaMacroType comes from GetMetaMacroType; MetaValueInputType defaults to DataKonfig in
 * AddOrUpdateInputReplacement.
 */
namespace SiMon_Classes;

public enum MetaMacroType
{
	Templated,
	CustomMacro
}

public enum MetaValueInputType
{
	DataKonfig,
	FixValue
}
