using System.Collections.ObjectModel;
using System.Data;
using CommunityToolkit.Mvvm.ComponentModel;
using PrinoMex_Common.Interfaces;
using PrinoMex_Common.Services.Notifications;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Utility;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class ExcelImportControlViewModel : SimulationClientBaseViewModel, IDialogViewModel
{
    [ObservableProperty]
    private ObservableCollection<string> _Worksheets = [];

    [ObservableProperty] 
    private string _FilePath = "";

    [ObservableProperty]
    private DataView _DataGridSource;
    
    public ExcelImportControlViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        // The title is hidden for this dialog, so ViewModelTitle is never set.
        ShowViewModelTitle = false;
    }

    /// <summary>
    /// async void: exceptions from the read are caught below, so none escape into the navigation
    /// call.
    /// </summary>
    public override async void OnNavigation(object? payload)
    {
        base.OnNavigation(payload);

        var controller = Notifications.ShowDeterminedProgress("", "Loading Excel file", NotificationArgs.Headerless);
        try
        {
            // FilePath must already be set before navigation; the payload is never read here. On
            // failure DataGridSource keeps its previous view.
            var dataTable = await ExcelImportProvider.ReadExcelFileAsync(FilePath, controller);
            DataGridSource = dataTable.DefaultView;
            controller.SetFinished(true, "Finished loading Excel file");
        }
        catch (Exception ex)
        {
            controller.SetFinished(false, $"Loading Excel file failed: {ex.Message}");
        }
    }
    
    public event EventHandler? InputCancelled;
}
