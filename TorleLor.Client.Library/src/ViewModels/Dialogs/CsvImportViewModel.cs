/*
 * Drives a dialog that imports a CSV file as a timestamp/value series: a file path arrives by
 * navigation payload or file picker, and every reload clears earlier results and rebuilds a
 * preview. ReloadDataSource runs Reset and then TryToCreatePreview, which checks the path, detects
 * or keeps the separator, builds a preview and derives which columns can parse as timestamps or
 * numbers. Changing the separator, culture or header option reloads the preview, so the column
 * choices always match the current settings. Once both columns are selected,
 * ConfirmDataSourceCreation runs the full import with progress reporting and shows the parsed
 * values and problem lines. AcceptImport then hands the result to InputAccepted listeners.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility;
using SiMon_Common.Utility.Csv;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.ViewModels.Dialogs
{
    public partial class CsvImportViewModel : SimulationClientBaseViewModel, IDialogViewModel<DateTimeDoubleCsvResult>
    {
        [ObservableProperty]
        private bool _FileHasBeenLoaded;


        [ObservableProperty]
        private bool _PreviewHasBeenCreated;


        [ObservableProperty]
        private DataView? _PreviewDataView;


        [ObservableProperty]
        private CsvPreview? _CurrentPreview;


        [ObservableProperty]
        private CsvSeparator? _SelectedSeparator;


        [ObservableProperty]
        private CsvCulture _SelectedCulture;


        /// <summary>
        /// True only while SelectedSeparator holds a detected value; Reset clears such a separator
        /// on reload, while one the user picked is kept.
        /// </summary>
        [ObservableProperty]
        private bool _SeparatorHasBeenFoundAutomatically;


        [ObservableProperty]
        private bool _HasHeaders;


        /// <summary>
        /// Tells an untouched header option apart from an explicit false: until the user changes
        /// HasHeaders, previews are built with HasHeaderLine.Maybe.
        /// </summary>
        [ObservableProperty]
        private bool _HasHeadersHasBeenSet;


        [ObservableProperty]
        private bool _TimestampColumnsAreAvailable;


        [ObservableProperty]
        private CsvColumnSelector? _SelectedTimestampColumn;


        /// <summary>
        /// Raises a change for ShowConfirm too, since the confirm button depends on both column
        /// flags.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowConfirm))]
        private bool _TimestampColumnIsSelected;


        [ObservableProperty]
        private bool _ValueColumnsAreAvailable;


        [ObservableProperty]
        private CsvColumnSelector? _SelectedValueColumn;


        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ShowConfirm))]
        private bool _ValueColumnIsSelected;


        [ObservableProperty]
        private bool _ShowResult;


        [ObservableProperty]
        private DateTimeDoubleCsvResult? _ResultingImport;


        [ObservableProperty]
        private bool _SomeLinesHadParseIssues;


        [ObservableProperty]
        private string _DataSourceLocation = string.Empty;


        [ObservableProperty]
        private bool _ShowImportSettings = true;


        public event EventHandler? InputCancelled;
        public event EventHandler<DateTimeDoubleCsvResult>? InputAccepted;


        /// <summary>
        /// The import can only be confirmed once both a timestamp column and a value column are
        /// chosen.
        /// </summary>
        public bool ShowConfirm => TimestampColumnIsSelected && ValueColumnIsSelected;

        public override string ViewModelTitle => "Import from csv";



        #region ------------ construction ---------------------------------------------
        public CsvImportViewModel(ISimulationApiService apiService,
                                  ISettingsService settingsService,
                                  IClientCommunicationService communicationService) : base(apiService,
                                                                                            settingsService,
                                                                                            communicationService)
        {
            // Separators are offered from the defaults; whether one is used at all is decided
            // later by detection or by the user.
            AvailableSeparators.AddRange(CsvDefaults.DefaultSeparators);
            SetCultures();

            // If this changes the value, OnSelectedCultureChanged runs a reload; with
            // DataSourceLocation still empty, IsFilePathFine returns false at once and no preview
            // is attempted.
            SelectedCulture = CsvDefaults.InvariantCulture;
        }

        // show the ones which are used often at top of lists
        void SetCultures()
        {
            // Orders the culture list as invariant (empty shortcut), en-US, de-DE, then the rest
            // by description; shortcuts must be unique or ToDictionary throws.
            var items = CsvDefaults.AvailableCultures;
            var itemsByShortCut = items.ToDictionary(x => x.Shortcut);

            var cultures = new List<CsvCulture>();

            if (itemsByShortCut.TryGetValue(string.Empty, out var inv))
            {
                cultures.Add(inv);
            }

            if (itemsByShortCut.TryGetValue("en-US", out var en))
            {
                cultures.Add(en);
            }
            if (itemsByShortCut.TryGetValue("de-DE", out var de))
            {
                cultures.Add(de);
            }

            // just add the rest:
            var remaining = items.Except(cultures).OrderBy(x => x.Description);
            cultures.AddRange(remaining);
            AvailableCultures.AddRange(cultures);
        }
        #endregion construction
        #region ------------ navigation -----------------------------------------------
        /// <summary>
        /// Accepts a single path string or a sequence of paths, of which only the first is used; a
        /// string is not an IEnumerable&lt;string&gt;, so the two checks never both match.
        /// </summary>
        public override async void OnNavigation(object? payload)
        {
            base.OnNavigation(payload);

            // payload should be a path to a csv
            var filePath = string.Empty;

            if (payload is string stringPath)
            {
                filePath = stringPath;
            }

            if (payload is IEnumerable<string> multipleStringPaths && multipleStringPaths.Any())
            {
                filePath = multipleStringPaths.FirstOrDefault();
            }

            // payload should be validated
            if (!string.IsNullOrWhiteSpace(filePath) && File.Exists(filePath))
            {
                DataSourceLocation = filePath;
                await ReloadDataSource();
            }
        }
        #endregion navigation
        #region ------------ file selection -------------------------------------------
        [RelayCommand]
        private async Task OpenFileSelectionDialog()
        {
            var fileSelectionResult = Dialogs.SendFilePathRequest(startupLocation: DataSourceLocation,
                                                                  fileFilter: "Csv file (.csv)|*.csv");

            // The first OneOf case carries the chosen paths; a cancelled or empty selection leaves
            // the current file and preview untouched.
            if (fileSelectionResult.TryPickT0(out var paths, out var _) && paths.Count > 0)
            {
                DataSourceLocation = paths[0];
                await ReloadDataSource();
            }
        }                           

        [RelayCommand]
        private async Task ReloadDataSource()
        {
            // Reset clears the old preview and results first, so a failed preview never shows data
            // from the previous file or settings.
            Reset();
            await TryToCreatePreview();
        }
        #endregion file selection
        #region ------------ confirm creation -----------------------------------------
        [RelayCommand]
        private async Task ConfirmDataSourceCreation()
        {
            var datasource = DataSourceLocation;

            // The path is checked again because the file may have been removed after the preview
            // was made.
            if (!await IsFilePathFine(datasource))
            {
                return;
            }

            var (columnsAreFine, datetimeColumn, valueColumn) = await GetColumnIndices();

            if (!columnsAreFine)
            {
                return;
            }

            var csvSeparator = SelectedSeparator;

            if(csvSeparator is null)
            {
                return;
            }

            // show progress
            var progressMessage = $"Importing data, please wait..";
            // The progress notification stays open until SetFinished is called on one of the two
            // paths below.
            var progressHandler = await ShowIndeterminedProgressAsync(progressMessage);

            var progress = new SynchronousProgress<int>(readLines =>
            {
                // Throttles UI updates to every hundredth line, e.g. counts 100 and 200 update the
                // message while 150 does not; a count of 0 also passes.
                if (readLines % 100 != 0)
                {
                    return;
                }

                progressHandler.UpdateNotificationMessage($"{progressMessage} ({readLines} lines processed)");
            });

            var importSettings = new CsvImportOptions()
            {
                Culture = SelectedCulture,
                FirstLineContainsHeaders = HasHeaders ? HasHeaderLine.True : HasHeaderLine.False,
                Separator = csvSeparator,
                Progress = progress
            };

            // import
            var csvImportResult = await CsvImportProvider.ImportDateTimeValueCollection(datasource,
                                                                                        datetimeColumn,
                                                                                        valueColumn,
                                                                                        importSettings);

            // A null result is the only failure signal checked here; the details are expected in
            // the log rather than in the dialog.
            if (csvImportResult is null)
            {
                progressHandler.SetFinished(success: false, "Import failed, check log files");
                return;
            }
            
            progressHandler.SetFinished(success: true, "File import complete");

            // The result is kept so AcceptImport can pass it on; the collections below only feed
            // the result view.
            ResultingImport = csvImportResult;
            UpdateResultCollections(csvImportResult);

            ShowResult = true;
        }
        #endregion confirm creation


        /// <summary>
        /// Shared generator that picks the starting row when columns are probed, so a sample cell
        /// comes from varying rows.
        /// </summary>
        private static readonly Random _Random = new Random();

        #region ------------ accept import --------------------------------------------
        [RelayCommand]
        private void AcceptImport()
        {
            // Nothing is raised until a confirmed import exists, so listeners never receive a null
            // result.
            if(ResultingImport is null)
            {
                return;
            }

            InputAccepted?.Invoke(this, ResultingImport);
        }

        /// <summary>
        /// Clears the result views first, so passing null (as Reset does) empties them and clears
        /// the parse-issue flag.
        /// </summary>
        private void UpdateResultCollections(DateTimeDoubleCsvResult? result)
        {
            ImportedValues.Clear();
            LinesWithParseIssues.Clear();
            SomeLinesHadParseIssues = false;

            if (result is null)
            {
                return;
            }
            // OfType keeps only DateTimeDouble entries, which also skips null items.
            ImportedValues.AddRange(result.ParsedValues.OfType<DateTimeDouble>());
            LinesWithParseIssues.AddRange(result.LinesWithParseIssues);
            SomeLinesHadParseIssues = LinesWithParseIssues.Count > 0;
        }
        #endregion accept import
        

        #region ------------ column availability --------------------------------------

        #region ------------ preparations ---------------------------------------------
        /// <summary>
        /// Turns the two selected column selectors into column indices for the import; on failure
        /// the indices are -1 and must not be used.
        /// </summary>
        private async Task<DatasourceIndices> GetColumnIndices()
        {
            int datetimeIndex;
            int valueIndex;



            var dateTimeColumn = SelectedTimestampColumn;
            var valueColumn = SelectedValueColumn;

            // check that columns are selected
            if (dateTimeColumn is null || valueColumn is null)
            {
                await ShowWarningAsync("Columns need to be selected");
                return new DatasourceIndices(Success: false, -1, -1);
            }

            datetimeIndex = dateTimeColumn.ColumnIndex;
            valueIndex = valueColumn.ColumnIndex;


            return new DatasourceIndices(Success: true, datetimeIndex, valueIndex);
        }
        /// <summary>
        /// Returns false without a preview when the path is invalid or no separator can be settled;
        /// on success it replaces the preview table and rebuilds both column lists.
        /// </summary>
        private async Task<bool> TryToCreatePreview()
        {
            CsvSeparator separator;

            var dataSourcePath = DataSourceLocation;

            // check
            if(!await IsFilePathFine(dataSourcePath))
            {
                return false;
            }

            // find separator if not set
            var separatorIsSet = await TryToFindSeparator();

            // TryToFindSeparator may return true while SelectedSeparator is null, so the null
            // check is kept as a second guard.
            if(separatorIsSet)
            {
                separator = SelectedSeparator;

                if (separator is null)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


            // Maybe is passed until the user has touched the header option, so the preview itself
            // decides whether the first line holds headers.
            var hasHeaderLine = HasHeaderLine.Maybe;
            if (HasHeadersHasBeenSet)
            {
                hasHeaderLine = HasHeaders ? HasHeaderLine.True : HasHeaderLine.False;
            }
            var culture = SelectedCulture ?? CsvDefaults.InvariantCulture;

            // create preview
            var options = new CsvImportOptions()
            {
                Culture = culture,
                Separator = separator,
                FirstLineContainsHeaders = hasHeaderLine
            };

            var csvPreview = await CsvImportProvider.CreatePreviewFromFile(dataSourcePath,
                                                                           options);

            PreviewDataView = csvPreview.DataTable.DefaultView;
            PreviewHasBeenCreated = true;

            CurrentPreview = csvPreview;

            // Column lists must be rebuilt after every preview, because the separator, culture and
            // header option all change the columns and how cells parse.
            UpdateAvailableColumnSelectors();
            return true;
        }
        /// <summary>
        /// Keeps a separator the user picked; otherwise it runs detection and accepts the result
        /// only when exactly one candidate is found.
        /// </summary>
        private async Task<bool> TryToFindSeparator()
        {
            var dataSourcePath = DataSourceLocation;

            // check
            if (!await IsFilePathFine(dataSourcePath))
            {
                return false;
            }

            // check if separator is set
            if(SeparatorHasBeenFoundAutomatically is false && SelectedSeparator is not null)
            {
                return true;
            }

            // try to find the separator
            var separators = await CsvSeparatorFinder.FindCsvSeparatorsAsync(dataSourcePath);

            // Both zero candidates and several candidates count as undetermined, and the user is
            // asked to choose.
            if (separators.Count != 1)
            {
                await ShowInformationAsync("Could not automatically determine the separator. Please set it manually.");
                return false;
            }

            // Assigning the separator runs OnSelectedSeparatorChanged, which clears the automatic
            // flag and starts a reload; the flag is set afterwards so the detected value is still
            // marked as automatic.
            SelectedSeparator = separators[0];
            SeparatorHasBeenFoundAutomatically = true;

            return true;
        }
        /// <summary>
        /// A blank path fails silently, since it only means no file is chosen yet; a path to a
        /// missing file warns the user.
        /// </summary>
        private async Task<bool> IsFilePathFine(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }

            if (!File.Exists(path))
            {
                await ShowWarningAsync("Failed to read file");
                return false;
            }
            return true;
        }
        #endregion preparations
        #region ------------ getting available columns --------------------------------
        /// <summary>
        /// Exposed as a command so the column lists can be re-sampled on demand; each run may pick
        /// a different starting row.
        /// </summary>
        [RelayCommand]
        private void UpdateAvailableColumnSelectors()
        {
            CreateAvailableColumnsForTimestamps();
            CreateAvailableColumnsForValues();
        }
        private void CreateAvailableColumnsForTimestamps()
        {
            var availableColumns = CreateAvailableColumns(parseCellValue: ParseCellValueAsTimestamp);

            // add to property
            AvailableColumnsForTimestamp.Clear();
            AvailableColumnsForTimestamp.AddRange(availableColumns);
            TimestampColumnsAreAvailable = availableColumns.Count > 0;

            // in the case where there is only one available value, automatically select it
            if(AvailableColumnsForTimestamp.Count == 1)
            {
                SelectedTimestampColumn = AvailableColumnsForTimestamp[0];
            }
        }
        private void CreateAvailableColumnsForValues()
        {
            var availableColumns = CreateAvailableColumns(parseCellValue: ParseCellValueAsDouble);

            // add to property
            AvailableColumnsForValues.Clear();
            AvailableColumnsForValues.AddRange(availableColumns);
            ValueColumnsAreAvailable = availableColumns.Count > 0;

            // in the case where there is only one available value, automatically select it
            if (AvailableColumnsForValues.Count == 1)
            {
                SelectedValueColumn = AvailableColumnsForValues[0];
            }
        }


        /// <summary>
        /// Finds the preview columns whose cells parse with the given parser under the selected
        /// culture; a column is offered if any one of its cells parses.
        /// </summary>
        private List<CsvColumnSelector> CreateAvailableColumns(Func<DataColumn, object, CultureInfo, ParseResult> parseCellValue)
        {
            var preview = CurrentPreview?.DataTable;
            if (preview is null)
            {
                return [];
            }

            // prepare
            var cultureInfo = SelectedCulture?.Culture ?? CultureInfo.InvariantCulture;

            // find a random row
            var data = preview.Rows;
            var dataRowCount = data.Count;
            if (dataRowCount == 0)
            {
                return [];
            }
            // A random starting row keeps the sample value in the selector from always coming from
            // the first row.
            var randomRowIndex = _Random.Next(0, dataRowCount);
            var row = data[randomRowIndex];

            // try to find a value (non null) in the selected row and check if a parse to double possible
            var columns = preview.Columns.OfType<DataColumn>().ToList();
            var columnCount = columns.Count;
            var columnsToAdd = new List<CsvColumnSelector>();

            for (int i = 0; i < columnCount; i++)
            {
                var column = columns[i];
                ParseResult? result = null;
                // Walks all rows once, wrapping around from the random start, and stops at the
                // first successful parse: with 5 rows and a start of 3, rows 3, 4, 0, 1, 2 are
                // tried.
                for (int r = 0; r < dataRowCount && result is null; r++)
                {
                    var cellValue = data[(randomRowIndex + r) % dataRowCount][i];
                    if (cellValue is null)
                    {
                        continue;
                    }

                    var candidate = parseCellValue(column, cellValue, cultureInfo);
                    if (candidate.Success)
                    {
                        result = candidate;
                    }
                }

                // Columns where no row parsed are left out, so empty or non-matching columns never
                // appear in the selector.
                if (result is null)
                {
                    continue;
                }

                // add the column as available
                var selector = new CsvColumnSelector()
                {
                    ColumnIndex = i,
                    ColumnName = column.ColumnName,
                    PreviewColumnValue = result.ParsedValue,
                    DataType = result.DataType
                };

                columnsToAdd.Add(selector);
            }

            return columnsToAdd;
        }
        /// <summary>
        /// Accepts cells that are already DateTime in a DateTime column, or strings parsed under
        /// the culture; columns of any other type never match.
        /// </summary>
        private static ParseResult ParseCellValueAsTimestamp(DataColumn column, object cellValue, CultureInfo culture)
        {
            var parseSuccess = false;
            var dateTime = default(DateTime);
            var type = default(Type);

            if(column.DataType == typeof(DateTime) && cellValue is DateTime dateTimeValue)
            {
                parseSuccess = true;
                dateTime = dateTimeValue;
                type = typeof(DateTime);
            }
            else if (column.DataType == typeof(string))
            {
                if (DateTime.TryParse(cellValue.ToString(), culture, DateTimeStyles.None, out var parsedTimestamp))
                {
                    parseSuccess = true;
                    dateTime = parsedTimestamp;
                    type = typeof(DateTime);
                }
            }

            // A parse that yields default(DateTime), 0001-01-01 00:00:00, is still treated as a
            // failure.
            var success = parseSuccess && dateTime != default;

            // The sample shown to the user is formatted back with the same culture it was parsed
            // with.
            var parsedValue = success
                ? dateTime.ToString(culture)
                : string.Empty;

            var dataType = type;

            return new ParseResult(success, parsedValue, dataType);
        }
        /// <summary>
        /// Accepts only string columns: first as a number with NumberStyles.Any, then as a boolean
        /// mapped to 1 or 0, so "True" becomes 1 with type bool.
        /// </summary>
        private static ParseResult ParseCellValueAsDouble(DataColumn column, object cellValue, CultureInfo culture)
        {
            var parseSuccess = false;
            var doubleParsedValue = double.NaN;
            var type = default(Type);

            if (column.DataType == typeof(string))
            {
                var value = cellValue.ToString();
                // NumberStyles.Any follows the culture's separators: under de-DE the text "1,5"
                // parses as 1.5.
                if (double.TryParse(value, NumberStyles.Any, culture, out var parsedDouble))
                {
                    doubleParsedValue = parsedDouble;
                    parseSuccess = true;
                    type = typeof(double);

                }
                else if (bool.TryParse(value, out var parsedBool))
                {
                    doubleParsedValue = parsedBool ? 1d : 0d;
                    parseSuccess = true;
                    type = typeof(bool);
                }
            }


            // A cell that parses to NaN is rejected, so a column of NaN text is not offered as a
            // value column.
            var success = parseSuccess && !double.IsNaN(doubleParsedValue);

            var parsedValue = success
                ? doubleParsedValue.ToString(culture)
                : string.Empty;

            var dataType = type;

            return new ParseResult(success, parsedValue, dataType);
        }

        /// <summary>
        /// Result of probing one cell: the success flag, the culture-formatted sample text and the
        /// detected type, which stays null when parsing fails.
        /// </summary>
        private sealed record ParseResult(bool Success, string ParsedValue, Type DataType);
        /// <summary>
        /// Success is false when a column is missing, in which case both indices are -1.
        /// </summary>
        private sealed record DatasourceIndices(bool Success, int DateTimeColumnIndex, int ValueColumnIndex);
        #endregion getting available columns
        /// <summary>
        /// Clears the preview and results before each reload; column selections and header settings
        /// are not touched here.
        /// </summary>
        private void Reset()
        {
            PreviewDataView = null;
            
            FileHasBeenLoaded = false;
            PreviewHasBeenCreated = false;

            ResultingImport = null;
            ShowResult = false;
            UpdateResultCollections(null);

            // Only a detected separator is dropped, so a new file is detected again while a
            // separator chosen by the user is kept.
            if (SeparatorHasBeenFoundAutomatically)
            {
                SelectedSeparator = null;
            }
        }
        #endregion column availability
        #region ------------ data binding ---------------------------------------------
        public ObservableCollection<CsvSeparator> AvailableSeparators { get; } = [];
        public ObservableCollection<CsvCulture> AvailableCultures { get; } = [];
        public ObservableCollection<CsvColumnSelector> AvailableColumnsForTimestamp { get; } = [];
        public ObservableCollection<CsvColumnSelector> AvailableColumnsForValues { get; } = [];
        public ObservableCollection<DateTimeDouble> ImportedValues { get; } = [];
        public ObservableCollection<LineWithParseIssue> LinesWithParseIssues { get; } = [];
        #endregion data binding
        #region ------------ property changed -----------------------------------------

        #region ------ csv settings - property changed ------
        async partial void OnSelectedSeparatorChanged(CsvSeparator? value)
        {
            // Any separator set through this property is treated as chosen by the user;
            // TryToFindSeparator marks a detected one again after assigning it.
            SeparatorHasBeenFoundAutomatically = false;
            await ReloadDataSource();
        }

        async partial void OnSelectedCultureChanged(CsvCulture value)
        {
            await ReloadDataSource();
        }

        async partial void OnHasHeadersChanged(bool value)
        {
            // From now on the header choice is an explicit true or false, no longer Maybe.
            HasHeadersHasBeenSet = true;
            await ReloadDataSource();
        }
        #endregion csv settings - property changed
        partial void OnSelectedTimestampColumnChanged(CsvColumnSelector? value)
        {
            // Keeps the flag behind ShowConfirm in step with the selection, including when it is
            // cleared to null.
            TimestampColumnIsSelected = value is not null;
        }
        partial void OnSelectedValueColumnChanged(CsvColumnSelector? value)
        {
            ValueColumnIsSelected = value is not null;
        }
        #endregion property changed
    }
}
