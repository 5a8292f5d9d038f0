/*
 * Collects a name and interpolation settings for parsed time/value data and stores it as a data
 * reader through the API. OnNavigation takes a DateTimeDoubleCsvResult, copies its date range and
 * turns each parsed pair into a DataItemForCreationDTO. AcceptResult validates the name and builds
 * a DataReaderForCreationDto from a generated name plus the user's name. It upserts that DTO and
 * raises InputAccepted only when the upsert succeeds; on failure the dialog stays open and the
 * error is shown in the progress notification.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Extensions;
using SiMon_Common.Interfaces;
using SiMon_Common.Services.Notifications;
using SiMon_Common.Utility.Csv;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class ImportDataTransformationViewModel : SimulationClientBaseViewModel, IDialogViewModel<DataReaderForCreationDto>
{
    // Inputs
    [ObservableProperty]
    private string _DatasourceName = string.Empty;
    
    [ObservableProperty]
    private bool _InterpolateDataChecked;
    
    [ObservableProperty]
    private InterpolationTimeResolution _SelectedInterpolationResolution;
    
    [ObservableProperty]
    private InterpolationType _SelectedInterpolationType;
    
    // Non modifyable data
    [ObservableProperty]
    private DateTime _EarliestDate = DateTime.MinValue;

    /// <summary>
    /// Both dates stay at DateTime.MinValue until a csv result arrives, and they are passed on to
    /// the DTO as they are.
    /// </summary>
    [ObservableProperty]
    private DateTime _LatestDate = DateTime.MinValue;
    
    public List<DataItemForCreationDTO> DataItems { get; } = [];
    
    public ObservableCollection<InterpolationTimeResolution> AvailableInterpolationResolutions { get; } = [];
    public ObservableCollection<InterpolationType> AvailableInterpolationTypes { get; } = [];
    
    public ImportDataTransformationViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        AvailableInterpolationResolutions.AddRange(Enum.GetValues<InterpolationTimeResolution>());
        AvailableInterpolationTypes.AddRange(Enum.GetValues<InterpolationType>());

        // Preselects the first declared enum value so the pickers start with a selection.
        if (AvailableInterpolationResolutions.Count > 0)
            SelectedInterpolationResolution = AvailableInterpolationResolutions[0];
        if (AvailableInterpolationTypes.Count > 0)
            SelectedInterpolationType = AvailableInterpolationTypes[0];
    }

    public override string ViewModelTitle => "Store data source";
    
    public event EventHandler<DataReaderForCreationDto>? InputAccepted;
    public event EventHandler? InputCancelled;
    

    public override void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);
      
        // Any other payload leaves the data items and dates untouched.
        if (payload is DateTimeDoubleCsvResult csvResult)
        {
            InitialiseFromResult(csvResult);
        }
    }
    
    [RelayCommand]
    private async Task AcceptResult()
    {
        // Trimmed so a name of only spaces is rejected and the stored name carries no surrounding
        // whitespace.
        var sanitizedDataSourceName = DatasourceName.Trim();
        if (string.IsNullOrWhiteSpace(sanitizedDataSourceName))
        {
            await ShowWarningAsync("Please enter a valid identifier for the data source");
            return;
        }
            
        var result = new DataReaderForCreationDto(
            GenerateDataSourceName(),
            sanitizedDataSourceName,
            EarliestDate,
            LatestDate,
            DataItems,
            InterpolateDataChecked,
            SelectedInterpolationResolution
        );
        
        var progressController = await ShowIndeterminedProgressAsync("Storing data source in database...");
        var requestResult = await ApiService.DataSources.UpsertDataReader(result);
        // IsT0 marks success. Otherwise AsT1 holds the error, whose Value may be null, and in that
        // case the generic message is kept.
        if (requestResult.IsT0)
        {
            progressController.SetFinished(true, "Finished adding data source");
        }
        else
        {
            string errorMessage = "Some error occurred";
            
            var errorResult = requestResult.AsT1;
            if (errorResult.Value is { } errorData)
                errorMessage = errorData.Message;
            
            progressController.SetFinished(false, $"Failed to add data source.\n Reason: {errorMessage}");
            return;
        }

        // Raised only after the upsert succeeded, handing on the same DTO that was stored.
        InputAccepted?.Invoke(this, result);
    }

    private static string GenerateDataSourceName()
    {
        // We can no longer just take the file name as a default UNIQUE identifier for this data source,
        // as the user may use the same file repeatedly...
        // Yes, we definitely have to add the date into the mix here...
        var date = DateTime.UtcNow.ToString("yyyyMMddHHmmss");
        // The timestamp has second precision, so two names generated within the same UTC second
        // are equal.
        return $"DataSource_{date}";
    }

    private void InitialiseFromResult(DateTimeDoubleCsvResult csvResult)
    {
        EarliestDate = csvResult.EarliestDate;
        LatestDate = csvResult.LatestDate;
        TransformToDataItems(csvResult.ParsedValues);
    }

    private void TransformToDataItems(IEnumerable<ICsvResult<DateTime, double>> csvItems)
    {
        var dataItems = csvItems.Select(x => new DataItemForCreationDTO(x.Value1, x.Value2));
        // Appends without clearing, so items already in DataItems stay in front of the new ones.
        DataItems.AddRange(dataItems);
    }
}
