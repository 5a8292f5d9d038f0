namespace SiMon_Classes;

/// <summary>
/// Result of <see cref="clsMetaDataBase.IsValidMetaData"/> when the metadata is not valid.
/// </summary>
public class InvalidMetaData
{
    public InvalidMetaData(string message, clsMetaDataBase item)
    {
        Message = message;
        Item = item;
    }

    /// <summary>
    /// Why the metadata is not valid.
    /// </summary>
    public string Message { get; }

    /// <summary>
    /// The metadata item that is not valid.
    /// </summary>
    public clsMetaDataBase Item { get; }
}
