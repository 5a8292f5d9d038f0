/*
 * Loads an Excel file into a DataView for preview and, on acceptance, converts its rows into a
 * DateTimeDoubleCsvResult by reusing the csv parser. OnNavigation reads the file named by
 * FilePath, so FilePath must be set before navigating here; the payload itself is not used.
 * Progress and failure are reported through a notification controller rather than thrown.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Interfaces;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility.Csv;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class ExcelImportControlViewModel : SimulationClientBaseViewModel, IDialogViewModel<DateTimeDoubleCsvResult>
{
    [ObservableProperty]
    private ObservableCollection<string> _Worksheets = [];

    [ObservableProperty] 
    private string _FilePath = "";

    /// <summary>
    /// Stays null until a load succeeds, and AcceptImport does nothing while it is null.
    /// </summary>
    [ObservableProperty]
    private DataView _DataGridSource;
    
    public ExcelImportControlViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        ShowViewModelTitle = false;
    }

    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        var controller = Notifications.ShowDeterminedProgress("", "Loading Excel file", NotificationArgs.Headerless);
        try
        {
            var dataTable = await ExcelImportProvider.ReadExcelFileAsync(FilePath, controller);
            DataGridSource = dataTable.DefaultView;
            controller.SetFinished(true, "Finished loading Excel file");
        }
        catch (Exception ex)
        {
            // The method is async void, so catching here keeps a read failure from escaping; the
            // grid keeps whatever source it had before.
            controller.SetFinished(false, $"Loading Excel file failed: {ex.Message}");
        }
    }
    
    /// <summary>
    /// Hands the rows on as the csv import does: the first column is read as the timestamp and the
    /// second as the value, in the culture the cells were turned into text with.
    /// </summary>
    [RelayCommand]
    private void AcceptImport()
    {
        if (DataGridSource?.Table is not DataTable table)
            return;

        // Each row is joined into one tab-separated line from its cell values in column order,
        // matching the tab separator passed to the parser.
        var lines = table.Rows.Cast<DataRow>().Select(row => string.Join('\t', row.ItemArray));
        InputAccepted?.Invoke(this, CsvParser.ParseDateTimeDoubleLines(lines, '\t', formatProvider: CultureInfo.CurrentCulture));
    }

    public event EventHandler? InputCancelled;
    public event EventHandler<DateTimeDoubleCsvResult>? InputAccepted;
}
