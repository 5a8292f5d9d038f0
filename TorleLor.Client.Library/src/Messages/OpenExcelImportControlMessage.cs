using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Utility.Csv;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message that triggers opening an excel import control and loading a file.
/// </summary>
/// <param name="FilePath">The file path to excel file</param>
/// <param name="AcceptResultCommand">Runs with the accepted rows, as for the csv import</param>
public record OpenExcelImportControlMessage(string FilePath, IAsyncRelayCommand<DateTimeDoubleCsvResult>? AcceptResultCommand = null)
{
}
