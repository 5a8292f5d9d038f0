namespace SiMon_Classes
{
	/// <summary>
	/// Defines the value type used in filter file parsing methods.
	/// </summary>
	public enum enumParseType
	{
		dontParse,
		stringParse,
		intParse,
		doubleParse,
		longParse
	}
}
