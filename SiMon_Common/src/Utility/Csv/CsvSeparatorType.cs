/*
 * Separators a CSV file may use, each tagged with its character.
 */
namespace SiMon_Common.Utility.Csv;

public enum CsvSeparatorType
{
	[SeparatorCharacter(',')]
	Comma,

	[SeparatorCharacter(';')]
	Semicolon,

	[SeparatorCharacter('|')]
	Pipe
}
