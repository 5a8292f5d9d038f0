namespace SiMon_Classes;

/// <summary>
/// Result of <see cref="clsMetaDataBase.IsValidMetaData"/> when the metadata is valid.
/// </summary>
public class ValidMetaData
{
    public static ValidMetaData Default { get; } = new ValidMetaData();
}
