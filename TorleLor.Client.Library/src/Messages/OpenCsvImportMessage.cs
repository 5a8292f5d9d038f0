/*
 * Record carrying a file path, empty by default, and an optional async command that accepts the
 * CSV result.
 */
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Utility.Csv;

namespace TorleLor.Client.Library.Messages;

public record OpenCsvImportMessage(string FilePath = "", IAsyncRelayCommand<DateTimeDoubleCsvResult>? AcceptResultCommand = null);
