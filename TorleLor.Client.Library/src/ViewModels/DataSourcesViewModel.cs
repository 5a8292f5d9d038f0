/*
 * Runs the data-source page: it copies the data sources held by the resource cache into a bindable
 * collection, starts the import chain and handles deletion and diagram previews. Dialogs are
 * opened by sending messenger messages that carry the command for the next step. The chain goes
 * from type selection to the CSV or spreadsheet import, then the transformation step, then
 * ImportHasFinished. Loading and both delete paths end in LoadAvailableDataReaders. That method
 * refreshes the cache from the API and then rebuilds DataSources, so the cache is the shared state
 * the list always mirrors.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using SiMon_Common.Interfaces.Services;
using SiMon_Common.Utility.Csv;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Results;

using System.Collections.ObjectModel;

namespace TorleLor.Client.Library.ViewModels;

public partial class DataSourcesViewModel : SimulationClientBaseViewModel
{
    // Private services
    private readonly IDispatcherService _Dispatcher;
    /// <summary>
    /// Holds the data sources this page shows. UpdateDataSources refreshes it from the API, and
    /// UpdateDataSourceCollection only reads its DataSources pairs, using the value of each pair.
    /// </summary>
    private readonly ISimulationResourceCacheService _ResourceCacheService;

    // Dialog texts
    private const string _DeleteAllEntriesDialogTitle = "Delete all data sources";
    private const string _DeleteAllEntriesDialogBody = "Do you really want to delete all existing data sources?";
    private const string _DeleteAllEntriesDialogSuccessNotification = "All existing data sources were removed successfully";
    private const string _DeleteSingleEntryDialogTitle = "Delete single data source";
    private const string _DeleteSingleEntryDialogBody = "Do you really want to delete this data source?";
    private const string _DeleteSingleEntryDialogSuccessNotification = "The data source was deleted sucessfully";

    // Page variables
    [ObservableProperty]
    private bool _HasDataSources = false;

    /// <summary>
    /// This instance is cleared and refilled in place by UpdateDataSourceCollection rather than
    /// replaced, so views bound to it see each reload through collection-change notifications.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<DataSource> _DataSources = [];

    /// <summary>
    /// DeleteSelectedDataReader reads this; while it is null that command returns without asking or
    /// deleting anything.
    /// </summary>
    [ObservableProperty]
    private DataSource? _SelectedDataSource = null;

    /// <summary>
    /// Reset to false whenever the type-selection dialog opens, so a drag overlay does not stay
    /// active behind it.
    /// </summary>
    [ObservableProperty]
    private bool _DragIsActive = false;

    public DataSourcesViewModel(
        IDispatcherService dispatcher,
        ISimulationApiService apiService,
        ISimulationResourceCacheService resourceCacheService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService,
        IMessenger messenger)
        : base(apiService, settingsService, communicationService)
    {
        _Dispatcher = dispatcher;
        _ResourceCacheService = resourceCacheService;
    }

    public override string ViewModelTitle
        => "Data sources";

    /// <summary>
    /// Navigation only rebuilds the list from what the cache already holds; it makes no API call,
    /// which happens only in LoadAvailableDataReaders.
    /// </summary>
    public override void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        // The rebuild goes through the dispatcher because it mutates the bound collection.
        _Dispatcher.Invoke(() => UpdateDataSourceCollection());
    }

    [RelayCommand]
    private async Task LoadAvailableDataReaders()
    {
        // The same progress controller is passed to the manual API update step, so that step can
        // report on it before the data-source fetch starts.
        var controller = await ShowIndeterminedProgressAsync("Please wait, fetching available data sources..");

        // Update API if manual update is configured to do so
        bool shouldContinue = await HandleManualApiUpdateRequest(controller);
        if (!shouldContinue)
            return; // Manual update waiting for user constraint or api fetching failed

        // Load data readers
        bool success = await _ResourceCacheService.UpdateDataSources();
        // On a failed fetch the collection is not rebuilt, so the previously shown entries stay in
        // place.
        if (!success)
        {
            controller.SetFinished(false, "Failed to fetch data sources", null, true);
            return;
        }

        // The collection is rebuilt before the toast text is built, because
        // GetDataReaderLoadResultToastMessage counts DataSources.
        UpdateDataSourceCollection();

        string message = GetDataReaderLoadResultToastMessage();
        controller.SetFinished(true, message, null, true);
    }

    private void UpdateDataSourceCollection()
    {
        // Clearing first makes entries removed from the cache disappear from the list. Clearing
        // also avoids duplicates when the cache still holds the same entries.
        DataSources.Clear();
        foreach (var (guid, dataSource) in _ResourceCacheService.DataSources)
            DataSources.Add(dataSource);

        // Recomputed after every rebuild, so an empty cache switches the page to its no-data
        // state.
        HasDataSources = DataSources.Count > 0;
    }

    [RelayCommand]
    private async Task OpenDataImportDialog()
    {
        await OpenDataTypeSelectionDialog(null);
    }

    /// <summary>
    /// Sends the import message with only the file path and without a follow-up command, unlike
    /// OpenSpreadsheetDataSourceImport.
    /// </summary>
    public void SendExcelimportControlMessage(string filPath)
    {
        var message = new OpenExcelImportControlMessage(filPath);
        Messenger.Send(message);
    }

    protected async Task OpenDataTypeSelectionDialog(string? preselectedFile = null)
    {
        DragIsActive = false;

        // Each selector carries the import command it runs when chosen. That command receives a
        // list of file paths, of which only the first is used.
        var dataSourceTypes = new List<DataSourceTypeSelector>()
        {
            new DataSourceTypeSelector(DataSourceType.CSV, "","")
            {
                SelectionCommand = OpenCsvDataSourceImportCommand,
            },
            new DataSourceTypeSelector(DataSourceType.Spreadsheet, "","")
            {
                 SelectionCommand = OpenSpreadsheetDataSourceImportCommand,
            }
        };

        // preselectedFile is null when the dialog comes from OpenDataImportDialog.
        var message = new OpenDataSourceTypeSelectionControlMessage(dataSourceTypes, preselectedFile);
        Messenger.Send(message);
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenCsvDataSourceImport(List<string> files)
    {
        // With an empty file list the import control is opened with an empty path instead of a
        // file.
        string selectedFile = string.Empty;
        if (files.Count > 0)
            selectedFile = files[0];


        // Passes TransformCsvImportDataCommand so the import control can hand its parsed rows on
        // to the transformation step.
        var message = new OpenCsvImportMessage(selectedFile, TransformCsvImportDataCommand);
        Messenger.Send(message);
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task OpenSpreadsheetDataSourceImport(List<string> files)
    {
        string selectedFile = string.Empty;
        if (files.Count > 0)
            selectedFile = files[0];

        // Like the csv import, the accepted rows continue into the transformation step.
        var message = new OpenExcelImportControlMessage(selectedFile, TransformCsvImportDataCommand);
        Messenger.Send(message);
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task TransformCsvImportData(DateTimeDoubleCsvResult result)
    {
        // A null result returns without sending anything, so the chain stops there.
        if (result == null)
            return;

        // ImportHasFinishedCommand is the last link, and it reloads the list once the
        // transformation control completes.
        var message = new OpenImportDataTransformationMessage(result, ImportHasFinishedCommand);
        Messenger.Send(message);
        await Task.CompletedTask;
    }

    [RelayCommand]
    private async Task ImportHasFinished(DataReaderForCreationDto result)
    {
        // Reload data readers
        await LoadAvailableDataReaders();
    }

    [RelayCommand]
    private async Task DeleteAllDataReaders()
    {
        // Request confirmation of deletion
        var yesNoCancelResult = await Dialogs.SendYesNoCancelRequest(_DeleteAllEntriesDialogTitle, _DeleteAllEntriesDialogBody, "");
        // Any answer other than Yes, including Cancel, returns before a progress indicator is
        // shown or the API is called.
        bool isNegativeDialogResult = yesNoCancelResult.Result != SiMon_Common.Messages.Async.YesNoCancelDialogResult.Yes;
        if (isNegativeDialogResult)
            return;

        // Delete all data sources
        var controller = await ShowIndeterminedProgressAsync("Deleting data sources", "Deleting all data sources...");
        var deleteResult = await ApiService.DataSources.DeleteAll();
        // The delete result is a union: T1 means unauthorized and T2 carries an error with a
        // message. Any other case counts as success and goes on to the reload.
        if (deleteResult.IsT1)
        {
            // Unauthorized
            controller.SetFinished(false, $"Failed to delete all data sources.\nReason: unauthorized", $"{_DeleteAllEntriesDialogTitle}", true);
            return;
        }
        else if (deleteResult.IsT2)
        {
            // Call returned error result
            var t2Result = deleteResult.AsT2;
            string errorData = t2Result.Value.Message;
            controller.SetFinished(false, $"Failed to delete all data sources.\nReason: {errorData}", $"{_DeleteAllEntriesDialogTitle}", true);
            return;
        }

        // Reload data sources collection
        await LoadAvailableDataReaders();

        // Success toast
        controller.SetFinished(true, _DeleteAllEntriesDialogSuccessNotification, _DeleteAllEntriesDialogTitle, true);
    }

    [RelayCommand]
    private async Task DeleteSelectedDataReader()
    {
        // Check if there is a data source selected that can be deleted
        var selectedItem = SelectedDataSource;
        if (selectedItem == null)
            return;

        // The name is captured before the dialog awaits, so the text and the later Id come from
        // the same item even if the selection changes meanwhile.
        string selectedItemDisplayName = selectedItem.DisplayName;

        // Request confirmation of deletion
        string deleteSingleEntryBodyText = _DeleteSingleEntryDialogBody;
        // Appends the item name after a blank line, for example the body text followed by two line
        // breaks and then the name of the selected entry.
        deleteSingleEntryBodyText += $" \n\n{selectedItemDisplayName}";

        var yesNoCancelResult = await Dialogs.SendYesNoCancelRequest(_DeleteSingleEntryDialogTitle, deleteSingleEntryBodyText, "");
        bool isNegativeDialogResult = yesNoCancelResult.Result != SiMon_Common.Messages.Async.YesNoCancelDialogResult.Yes;
        if (isNegativeDialogResult)
            return;

        // Delete a single data reader
        var controller = await ShowIndeterminedProgressAsync("Deleting data source", "Deleting data source...");
        // The delete call uses the Id of the item captured above, not the current
        // SelectedDataSource.
        var identifier = selectedItem.Id;
        var deleteResult = await ApiService.DataSources.Delete(identifier);
        if (deleteResult.IsT1)
        {
            // Unauthorized
            controller.SetFinished(false, $"Failed to delete data source.\nReason: unauthorized", $"{_DeleteSingleEntryDialogTitle}", true);
            return;
        }
        else if (deleteResult.IsT2)
        {
            // Call returned error result
            var t2Result = deleteResult.AsT2;
            string errorData = t2Result.Value.Message;
            controller.SetFinished(false, $"Failed to delete data source.\nReason: {errorData}", $"{_DeleteSingleEntryDialogTitle}", true);
            return;
        }

        // Reload data sources collection
        await LoadAvailableDataReaders();

        // Success toast
        controller.SetFinished(true, _DeleteSingleEntryDialogSuccessNotification, _DeleteSingleEntryDialogTitle, true);
    }

    // Helper methods

    private string GetDataReaderLoadResultToastMessage()
    {
        // Count 1 gives "Loaded 1 data source from the database". Count 0 gives the not-found
        // text, and count 5 gives "Loaded 5 data sources from the database".
        if (DataSources == null)
            return string.Empty;

        string message = $"Loaded {DataSources.Count} data sources from the database";
        if (DataSources.Count == 1)
        {
            message = $"Loaded {DataSources.Count} data source from the database";
        }
        else if (DataSources.Count <= 0)
        {
            message = "Could not find any existing data sources in the database";
        }

        return message;
    }

    // Diagram opening

    /// <summary>
    /// Collection of displayable data
    /// </summary>
    [ObservableProperty]
    private List<ScottPlotData> _PlotData = new(0);
    /// <summary>
    /// Flag indicating if the control for data diagram preview is open
    /// </summary>
    [ObservableProperty]
    private bool _DiagramOpen = false;
    /// <summary>
    /// Displayable diagram height
    /// </summary>
    [ObservableProperty]
    private double _DiagramHeight = 0;
    /// <summary>
    /// Minimum displayable height
    /// </summary>
    [ObservableProperty]
    private double _MinimumDiagramHeight = 0;
    /// <summary>
    /// Name of displayable diagram
    /// </summary>
    [ObservableProperty]
    private string _DiagramName = "";

    /// <summary>
    /// A null parameter, such as a command invoked without an item, opens nothing.
    /// </summary>
    [RelayCommand]
    private async Task OpenDiagramPreview(DataSource? dataSource)
    {
        if (dataSource == null)
            return;

        // A null result means the helper has already shown an error or information dialog, so the
        // method just stops.
        var diagramData = await GetDiagramDataForDataSource(dataSource);
        if (diagramData == null)
            return;

        // Open the diagram control with the converted data
        var message = new OpenWpfDiagramControlMessage(dataSource.DisplayName, diagramData);
        Messenger.Send(message);
    }

    private async Task<DiagramData?> GetDiagramDataForDataSource(DataSource dataSource)
    {
        // Prepare conversion results
        ScottPlotData? plotData = null;
        bool converted = false;

        // Convert section
        var result = await GetDataForGuid(dataSource.Id);
        // Only the first case of the API result carries data. For the other cases remainder holds
        // what is left and nothing is converted.
        if (result.TryPickT0(out var success, out var remainder))
        {
            // Data reader with data found - convert
            var data = success.Value;

            // Conversion succeeds only when the data is present and the utility fills plotData
            // through the ref parameter. The same checks apply when the utility returns false.
            if (data != null && ScottPlotUtilityProvider.TryGetScottPlotData(data.DataItems, data.DisplayName, string.Empty, ref plotData))
            {
                converted = true;
            }
        }

        // Check result
        if (!converted || plotData == null)
        {
            if (remainder.IsT1)
            {
                await ShowErrorAsync(result.AsT2.Value.Message);
                return null;
            }
            else await ShowInformationAsync("No data received");
            return null;
        }

        // The preview holds exactly one line, the converted series, and uses the display name as
        // its name and description.
        var diagramData = new DiagramData
        {
            Description = dataSource.DisplayName,
            IsPreview = true,
            Name = dataSource.DisplayName,
            IsVisible = true,
            Lines = new List<ScottPlotData>(1)
                    {
                        plotData
                    },
        };

        return diagramData;
    }

    /// <summary>
    /// A thin wrapper that fetches the data reader together with its data items from the API for
    /// the given id.
    /// </summary>
    private async Task<DataReaderWithDataApiResult> GetDataForGuid(Guid guid)
    {
        var result = await ApiService.DataSources.GetDataReaderWithData(guid);
        return result;
    }
}
