/*
 * Exercises the data source screen and its import dialogs against the in-process API store. It
 * covers listing, previewing and deleting sources, and importing CSV and Excel files through the
 * chain of type selection, file import and transformation dialogs. It also reads a sheet with
 * duplicate headings directly. ModalDialogs is passed to ClientHarness.StartAsync to register the
 * dialog view models, with one controller instance behind both its class and its interface.
 * WaitForDialog polls that controller until a dialog of the wanted type appears. CSV tests run
 * their steps inside UiThread, so the dialog's unawaited preview reloads run one after another on
 * a single thread.
 */
using System.Collections.Concurrent;
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using SiMon_Common.Messages.Async;
using TorleLor.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Client.Library.ViewModels.Dialogs;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using System.Data;
using TorleLor.Client.Library.Utility;

namespace TorleLor.Tests.Client;

/// <summary>The dialog controller and data import dialogs, joined as 004's AddModalDialogs joins their WPF forms.</summary>
internal static class ModalDialogs
{
    public static void Add(IServiceCollection services)
    {
        services.AddSingleton<ModalDialogControllerViewModel>();
        // The interface resolves to the same singleton, so the controller the tests fetch by class
        // is the one the view models open dialogs on.
        services.AddSingleton<IModalDialogControllerViewModel>(p => p.GetRequiredService<ModalDialogControllerViewModel>());
        // Dialogs are registered as transient, so each opening gets a fresh instance that holds no
        // state from an earlier import.
        services.AddTransient<DiagramControlViewModel>();
        services.AddTransient<DataSourceTypeSelectionViewModel>();
        services.AddTransient<ExcelImportControlViewModel>();
        services.AddTransient<CsvImportViewModel>();
        services.AddTransient<ImportDataTransformationViewModel>();
    }

    public static async Task<T> WaitForDialog<T>(this ModalDialogControllerViewModel controller) where T : class
    {
        // A dialog may be swapped in after the triggering command returns, so this polls until the
        // controller shows a T before casting.
        await ClientHarness.WaitUntil(() => controller.CurrentDialog is T);
        return (T)controller.CurrentDialog;
    }
}

[Collection("Client")]
public class DataSourceImportTests
{
    /// <summary>
    /// Shared start of every generated series; expected dates are offsets from it.
    /// </summary>
    private static readonly DateTime From = new(2024, 1, 1);

    /// <summary>
    /// Opens the main screen through BatterySimulation and then navigates to data sources,
    /// returning the screen and the dialog controller from the container.
    /// </summary>
    private static async Task<(DataSourcesViewModel Sources, ModalDialogControllerViewModel Dialogs)> OpenDataSources(ClientHarness h)
    {
        await BatterySimulation.OpenMain(h);
        h.Get<NavigationViewModel>().SwitchToViewModelKindCommand.Execute(ViewModelKind.DataSources);
        return (h.Get<DataSourcesViewModel>(), h.Get<ModalDialogControllerViewModel>());
    }

    /// <summary>
    /// One thread that runs what is posted to it in order, as the program's UI thread runs the view
    /// models: the csv dialog reloads its preview from property changes without awaiting them,
    /// which on the thread pool would fill its column lists from two threads at once.
    /// </summary>
    private sealed class UiThread : SynchronizationContext, IDisposable
    {
        /// <summary>
        /// Queue of posted callbacks; the thread drains it in order until Dispose completes adding.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _Work = new();
        /// <summary>
        /// Keeps the first exception thrown by any callback so that Run can rethrow it; later
        /// exceptions are dropped by ??=.
        /// </summary>
        private Exception? _Unhandled;

        /// <summary>
        /// A background thread, so a context that was never disposed cannot keep the test process
        /// alive.
        /// </summary>
        public UiThread() => new Thread(() =>
        {
            // Set on the thread itself, so awaits inside posted work resume on this same thread.
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _Work.GetConsumingEnumerable())
            {
                try { callback(state); }
                catch (Exception e) { _Unhandled ??= e; }
            }
        }) { IsBackground = true }.Start();

        public override void Post(SendOrPostCallback d, object? state)
        {
            // After Dispose, Add throws InvalidOperationException, so posts that arrive then, such
            // as late continuations, are silently dropped.
            try { _Work.Add((d, state)); }
            catch (InvalidOperationException) { }
        }

        public Task Run(Func<Task> steps)
        {
            // Asynchronous continuations keep the awaiting test from resuming inline on the UI
            // thread when the result is set.
            var done = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(async _ =>
            {
                try
                {
                    await steps();
                    // A failure in a fire-and-forget callback during the steps fails Run, even
                    // though the steps themselves completed.
                    if (_Unhandled is { } e) throw e;
                    done.SetResult();
                }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task;
        }

        public void Dispose() => _Work.CompleteAdding();
    }

    private static List<DataItemDTO> Items(ClientHarness h, string displayName)
    {
        var store = h.Api!.Services.GetRequiredService<ApiStore>();
        // Reads the stored items straight from ApiStore; Single throws if no source, or more than
        // one, has that display name.
        return store.DataSources.Values.Single(x => x.DisplayName == displayName).Items;
    }

    [Fact]
    public async Task List_LoadsFromTheApi_PreviewsOne_DeletesOnlyWhenConfirmed()
    {
        await using var h = await ClientHarness.StartAsync(ModalDialogs.Add);
        var (sources, dialogs) = await OpenDataSources(h);
        var api = h.Get<ISimulationApiService>();
        foreach (var (name, offset) in new[] { ("Roof", 0d), ("Cellar", 10d), ("Garden", 20d) })
        {
            // Three hourly items per source with values offset, offset + 1 and offset + 2, so
            // Cellar holds 10, 11 and 12.
            var items = Enumerable.Range(0, 3).Select(x => new DataItemForCreationDTO(From.AddHours(x), offset + x)).ToList();
            Assert.True((await api.DataSources.UpsertDataReader(new DataReaderForCreationDto(name.ToLower(), name, From, From.AddHours(2), items))).IsT0);
        }
        var store = h.Api!.Services.GetRequiredService<ApiStore>();

        // The screen shows what start-up fetched; loading asks the API.
        Assert.False(sources.HasDataSources);
        await sources.LoadAvailableDataReadersCommand.ExecuteAsync(null);
        Assert.Equal(["Cellar", "Garden", "Roof"], sources.DataSources.Select(x => x.DisplayName).Order());
        Assert.All(sources.DataSources, x => Assert.Equal(3, x.DataItemCount));
        Assert.Contains("Loaded 3 data sources from the database", h.Messages);

        var cellar = sources.DataSources.Single(x => x.DisplayName == "Cellar");
        await sources.OpenDiagramPreviewCommand.ExecuteAsync(cellar);
        var diagram = Assert.IsType<DiagramControlViewModel>(dialogs.CurrentDialog);
        Assert.Equal("Cellar", dialogs.CurrentDialogTitle);
        var line = Assert.Single(diagram.DiagramData.Lines);
        // The preview plots Cellar's three values, and its last x is the third hour as an OLE
        // Automation date.
        Assert.Equal([10d, 11d, 12d], line.Ys);
        Assert.Equal(From.AddHours(2).ToOADate(), line.Xs[^1]);
        dialogs.HideController();

        sources.SelectedDataSource = cellar;
        h.Dialogs.Script(YesNoCancelDialogResult.No);
        await sources.DeleteSelectedDataReaderCommand.ExecuteAsync(null);
        // Answering No leaves all three sources stored.
        Assert.Equal(3, store.DataSources.Count);
        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await sources.DeleteSelectedDataReaderCommand.ExecuteAsync(null);
        Assert.Equal(["Garden", "Roof"], store.DataSources.Values.Select(x => x.DisplayName).Order());
        Assert.Equal(["Garden", "Roof"], sources.DataSources.Select(x => x.DisplayName).Order());
        Assert.Contains("The data source was deleted sucessfully", h.Messages);

        // A source gone from the API: an error and no diagram.
        await sources.OpenDiagramPreviewCommand.ExecuteAsync(cellar);
        Assert.Null(dialogs.CurrentDialog);
        // cellar is the list entry kept from before the deletion, so its Id no longer resolves in
        // the API.
        Assert.Contains(h.Messages, x => x.Contains($"Data source '{cellar.Id}' was not found"));

        h.Dialogs.Script(YesNoCancelDialogResult.Yes);
        await sources.DeleteAllDataReadersCommand.ExecuteAsync(null);
        Assert.Empty(store.DataSources);
        Assert.False(sources.HasDataSources);
        Assert.Contains("All existing data sources were removed successfully", h.Messages);
    }

    [Fact]
    public async Task CsvImport_TypeThenFileThenColumnsThenName_StoresTheParsedValues()
    {
        await using var h = await ClientHarness.StartAsync(ModalDialogs.Add);
        var (sources, dialogs) = await OpenDataSources(h);
        // A header, two hours of minutes, and a line without a number after the preview's 100 rows.
        var csvPath = Path.Combine(h.TempFolder, "roof.csv");
        // 120 minute rows valued x × 0.5, plus the header and the n/a line, give 122 lines with
        // indices 0 to 121.
        File.WriteAllLines(csvPath, ["Timestamp;Value", .. Enumerable.Range(0, 120).Select(x => $"{From.AddMinutes(x):yyyy-MM-dd HH:mm};{x * 0.5:0.0}"), "2024-01-01 02:00;n/a"]);

        // The steps run on UiThread so the csv dialog's property-change reloads do not race on its
        // column lists.
        using var ui = new UiThread();
        await ui.Run(async () =>
        {
            await sources.OpenDataImportDialogCommand.ExecuteAsync(null);
            var selection = Assert.IsType<DataSourceTypeSelectionViewModel>(dialogs.CurrentDialog);
            Assert.Equal([DataSourceType.CSV, DataSourceType.Spreadsheet], selection.DataSourceTypes.Select(x => x.Type));
            // Index 0 is CSV, per the order asserted just above.
            selection.SelectDataSourceCommand.Execute(selection.DataSourceTypes[0]);
            var csv = await dialogs.WaitForDialog<CsvImportViewModel>();

            // The file dialog cancelled: nothing to preview.
            await csv.OpenFileSelectionDialogCommand.ExecuteAsync(null);
            Assert.False(csv.PreviewHasBeenCreated);

            h.Dialogs.Script((object)new[] { csvPath });
            await csv.OpenFileSelectionDialogCommand.ExecuteAsync(null);
            // The preview fills asynchronously after the file is chosen, so the test waits for
            // both the flag and the value columns.
            await ClientHarness.WaitUntil(() => csv.PreviewHasBeenCreated && csv.AvailableColumnsForValues.Count > 0);
            Assert.Equal(';', csv.SelectedSeparator?.Character);
            Assert.Equal(["Timestamp", "Value"], csv.PreviewDataView!.Table!.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName));
            // 100 of the 120 data rows, because the preview stops at 100.
            Assert.Equal(100, csv.PreviewDataView.Count);

            csv.SelectedTimestampColumn = csv.AvailableColumnsForTimestamp.Single(x => x.ColumnIndex == 0);
            csv.SelectedValueColumn = csv.AvailableColumnsForValues.Single(x => x.ColumnIndex == 1);
            Assert.True(csv.ShowConfirm);
            await csv.ConfirmDataSourceCreationCommand.ExecuteAsync(null);
            Assert.Equal(120, csv.ImportedValues.Count);
            // LineIndex 0 is the header and 121 is the n/a line; neither parses, which leaves 120
            // values.
            Assert.Equal([0, 121], csv.LinesWithParseIssues.Select(x => x.LineIndex));
            Assert.True(csv.SomeLinesHadParseIssues);

            csv.AcceptImportCommand.Execute(null);
            var transformation = await dialogs.WaitForDialog<ImportDataTransformationViewModel>();
            // The range runs from minute 0 to minute 119 of the imported values.
            Assert.Equal((From, From.AddMinutes(119)), (transformation.EarliestDate, transformation.LatestDate));
            Assert.Equal(120, transformation.DataItems.Count);

            // No name: refused, the dialog stays.
            await transformation.AcceptResultCommand.ExecuteAsync(null);
            Assert.Contains("Please enter a valid identifier for the data source", h.Messages);
            Assert.Same(transformation, dialogs.CurrentDialog);

            transformation.DatasourceName = "  Roof sensor ";
            await transformation.AcceptResultCommand.ExecuteAsync(null);
            // The name is stored trimmed as "Roof sensor"; the wait polls because the list updates
            // after the command returns.
            await ClientHarness.WaitUntil(() => sources.DataSources.Any(x => x.DisplayName == "Roof sensor"));
            Assert.Null(dialogs.CurrentDialog);
            Assert.Contains("Finished adding data source", h.Messages);
            var items = Items(h, "Roof sensor");
            Assert.Equal(120, items.Count);
            // Item 7 is minute 7 with 7 × 0.5 = 3.5, so both order and values survived the import.
            Assert.Equal((From.AddMinutes(7), 3.5), (items[7].Date, items[7].Value));
        });
    }

    [Fact]
    public async Task ExcelImport_FirstSheetRowsBecomeTheDataSource_AnUnreadableFileIsReported()
    {
        await using var h = await ClientHarness.StartAsync(ModalDialogs.Add);
        var (sources, dialogs) = await OpenDataSources(h);
        var xlsxPath = Path.Combine(h.TempFolder, "meter.xlsx");
        using (var workbook = new XLWorkbook())
        {
            var sheet = workbook.AddWorksheet("Meter");
            sheet.Cell(1, 1).Value = "Time";
            sheet.Cell(1, 2).Value = "Power";
            for (var i = 0; i < 24; i++)
            {
                sheet.Cell(i + 2, 1).Value = From.AddHours(i);
                sheet.Cell(i + 2, 2).Value = i * 1.5;
            }
            workbook.SaveAs(xlsxPath);
        }

        // A missing path still opens the dialog; the failure is reported asynchronously, hence the
        // wait on the message.
        await sources.OpenSpreadsheetDataSourceImportCommand.ExecuteAsync([Path.Combine(h.TempFolder, "missing.xlsx")]);
        var excel = Assert.IsType<ExcelImportControlViewModel>(dialogs.CurrentDialog);
        await ClientHarness.WaitUntil(() => h.Messages.Any(x => x.StartsWith("Loading Excel file failed")));
        // Accept with nothing loaded keeps the Excel dialog rather than moving on to the
        // transformation.
        excel.AcceptImportCommand.Execute(null);
        Assert.Same(excel, dialogs.CurrentDialog);
        dialogs.HideController();

        await sources.OpenSpreadsheetDataSourceImportCommand.ExecuteAsync([xlsxPath]);
        excel = Assert.IsType<ExcelImportControlViewModel>(dialogs.CurrentDialog);
        await ClientHarness.WaitUntil(() => excel.DataGridSource is not null);
        Assert.Equal(["Time", "Power"], excel.DataGridSource.Table!.Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName));
        // 24 data rows, because the header row became the column names.
        Assert.Equal(24, excel.DataGridSource.Count);

        excel.AcceptImportCommand.Execute(null);
        var transformation = await dialogs.WaitForDialog<ImportDataTransformationViewModel>();
        Assert.Equal((From, From.AddHours(23)), (transformation.EarliestDate, transformation.LatestDate));
        transformation.DatasourceName = "Meter";
        await transformation.AcceptResultCommand.ExecuteAsync(null);
        await ClientHarness.WaitUntil(() => sources.DataSources.Any(x => x.DisplayName == "Meter"));
        var items = Items(h, "Meter");
        // Each hour i holds i × 1.5, exactly as written to the sheet; hour 23, for example, gives
        // 34.5.
        Assert.Equal(Enumerable.Range(0, 24).Select(x => (From.AddHours(x), x * 1.5)), items.Select(x => (x.Date, x.Value)));
    }

    [Fact]
    public void ExcelImport_TwoColumnsWithTheSameHeading_AreStillRead()
    {
        // Runs without the harness, on a uniquely named file in the system temp folder that is
        // removed in finally.
        var path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.xlsx");
        try
        {
            using (var workbook = new XLWorkbook())
            {
                var sheet = workbook.AddWorksheet("Meter");
                sheet.Cell(1, 1).Value = "Time";
                sheet.Cell(1, 2).Value = "Power";
                sheet.Cell(1, 3).Value = "Power";
                sheet.Cell(2, 1).Value = From;
                sheet.Cell(2, 2).Value = 1.5;
                sheet.Cell(2, 3).Value = 2.5;
                workbook.SaveAs(path);
            }

            var table = ExcelImportProvider.ReadExcelFile(path, null);

            // All three columns are kept. Only the first two names are checked, since the name of
            // the repeated heading's column is not pinned.
            Assert.Equal(3, table.Columns.Count);
            Assert.Equal(["Time", "Power"], table.Columns.Cast<DataColumn>().Take(2).Select(x => x.ColumnName));
            // Cells come back as text, compared with 1.5 formatted in the current culture.
            Assert.Equal(1.5.ToString(), Assert.Single(table.Rows.Cast<DataRow>())[1]);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task CsvImport_AnotherFileAfterAnImport_DropsTheEarlierResult()
    {
        await using var h = await ClientHarness.StartAsync(ModalDialogs.Add);
        var (sources, dialogs) = await OpenDataSources(h);
        var roofPath = Path.Combine(h.TempFolder, "roof.csv");
        var cellarPath = Path.Combine(h.TempFolder, "cellar.csv");
        File.WriteAllLines(roofPath, ["Timestamp;Value", .. Enumerable.Range(0, 3).Select(x => $"{From.AddHours(x):yyyy-MM-dd HH:mm};{x}")]);
        // Cellar has 5 rows against Roof's 3, so the preview count shows which file is loaded.
        File.WriteAllLines(cellarPath, ["Timestamp;Value", .. Enumerable.Range(0, 5).Select(x => $"{From.AddHours(x):yyyy-MM-dd HH:mm};{10 + x}")]);

        using var ui = new UiThread();
        await ui.Run(async () =>
        {
            await sources.OpenDataImportDialogCommand.ExecuteAsync(null);
            var selection = Assert.IsType<DataSourceTypeSelectionViewModel>(dialogs.CurrentDialog);
            selection.SelectDataSourceCommand.Execute(selection.DataSourceTypes[0]);
            var csv = await dialogs.WaitForDialog<CsvImportViewModel>();

            h.Dialogs.Script((object)new[] { roofPath });
            await csv.OpenFileSelectionDialogCommand.ExecuteAsync(null);
            await ClientHarness.WaitUntil(() => csv.PreviewHasBeenCreated && csv.AvailableColumnsForValues.Count > 0);
            csv.SelectedTimestampColumn = csv.AvailableColumnsForTimestamp.Single(x => x.ColumnIndex == 0);
            csv.SelectedValueColumn = csv.AvailableColumnsForValues.Single(x => x.ColumnIndex == 1);
            await csv.ConfirmDataSourceCreationCommand.ExecuteAsync(null);
            Assert.Equal(3, csv.ImportedValues.Count);

            // Another file: the roof import must not be what Accept hands on.
            h.Dialogs.Script((object)new[] { cellarPath });
            await csv.OpenFileSelectionDialogCommand.ExecuteAsync(null);
            // Waiting for 5 preview rows ensures the cellar file, not the roof one, is loaded.
            await ClientHarness.WaitUntil(() => csv.PreviewHasBeenCreated && csv.PreviewDataView!.Count == 5);
            // Choosing a new file clears the earlier result, so Accept has nothing to pass on and
            // the csv dialog stays open.
            Assert.False(csv.ShowResult);
            Assert.Empty(csv.ImportedValues);
            csv.AcceptImportCommand.Execute(null);
            Assert.Same(csv, dialogs.CurrentDialog);
        });
    }
}
