namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message that triggers opening an excel import control and loading a file.
/// </summary>
/// <param name="FilePath">The file path to excel file</param>
public record OpenExcelImportControlMessage(string FilePath)
{
}
