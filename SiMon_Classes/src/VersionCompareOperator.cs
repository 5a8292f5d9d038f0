/*
 * Lists the version comparison operators, each tagged with the text tokens that denote it.
 */
namespace SiMon_Classes;

public enum VersionCompareOperator
{
	[VersionOperator(new[] { "=" })]
	Equal,
	/// <summary>
	/// NotEqual accepts two tokens, ! and !=.
	/// </summary>
	[VersionOperator(new[] { "!", "!=" })]
	NotEqual,
	[VersionOperator(new[] { "<=" })]
	LessOrEqual,
	[VersionOperator(new[] { ">=" })]
	GreaterOrEqual,
	[VersionOperator(new[] { "<" })]
	Less,
	[VersionOperator(new[] { ">" })]
	Greater
}
