/*
 * Dialog view model that holds diagram data and a description text as observable properties for a
 * view to bind to, with its title set and shown from the constructor.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs;

public partial class DiagramControlViewModel : SimulationClientBaseViewModel, IDialogViewModel
{
    /// <summary>
    /// Starts as an empty instance, so a binding reads a non-null value before any data is
    /// assigned.
    /// </summary>
    [ObservableProperty]
    private DiagramData _DiagramData = new();

    [ObservableProperty] 
    private string _Description = "";
    
    public DiagramControlViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService)
        : base(apiService, settingsService, communicationService)
    {
        // Title and visibility are set here instead of being overridden, unlike the other dialogs.
        ViewModelTitle = "Diagram";
        ShowViewModelTitle = true;
    }
    
    public event EventHandler? InputCancelled;
}
