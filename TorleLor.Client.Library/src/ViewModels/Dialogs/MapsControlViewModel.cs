/*
 * Backs a location-picker dialog. Longitude and latitude are observable properties bound by the
 * view, and the generated ApplyChangesCommand raises InputAccepted with the current pair as a
 * tuple.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SiMon_Common.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class MapsControlViewModel : SimulationClientBaseViewModel, IDialogViewModel<(double Longitude, double Latitude)>
{
    /// <summary>
    /// The toolkit generates a public Longitude property from this field. Together with Latitude,
    /// this default gives the dialog its starting position.
    /// </summary>
    [ObservableProperty]
    private double _Longitude = 11.074308336245046;

    [ObservableProperty]
    private double _Latitude = 48.876632931537124;

    /// <summary>
    /// Starts as true, so the dialog opens in read-only mode unless a caller changes it.
    /// </summary>
    [ObservableProperty]
    private bool _IsReadOnly = true;

    public MapsControlViewModel(
        ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        ViewModelTitle = "Select the location of your simulation";
        ShowViewModelTitle = true;
    }

    [RelayCommand]
    private void ApplyChanges()
    {
        (double Longitude, double Latitude) tuple = new(Longitude, Latitude);
        // With no subscriber, the null-conditional call does nothing and the chosen values are
        // dropped.
        this.InputAccepted?.Invoke(this, tuple);
    }

    public event EventHandler<(double Longitude, double Latitude)>? InputAccepted;

    public event EventHandler? InputCancelled;
}
