/*
 * A separator a CSV file may use. The character comes from the SeparatorCharacter attribute on
 * the CsvSeparatorType member.
 */
using SiMon_Common.Extensions;

namespace SiMon_Common.Utility.Csv;

[AttributeUsage(AttributeTargets.Field)]
public class SeparatorCharacterAttribute(char character) : Attribute
{
    public char Character { get; } = character;
}

public class CsvSeparator
{
    /// <summary>
    /// An empty description falls back to the name of the separator type.
    /// </summary>
    public CsvSeparator(CsvSeparatorType type, string description)
    {
        Type = type;
        Description = string.IsNullOrWhiteSpace(description) ? type.ToString() : description;
        Character = type.GetAttributeValue<SeparatorCharacterAttribute, char>(x => x.Character);
    }

    public CsvSeparatorType Type { get; }

    public string Description { get; }

    public char Character { get; }
}
