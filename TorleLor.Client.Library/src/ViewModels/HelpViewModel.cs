/*
 * Shows the general help view. It adds nothing to the base view model except its title text and
 * turning on the title display in the constructor.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Resources;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels;

public class HelpViewModel : SimulationClientBaseViewModel
{
    public HelpViewModel(ISimulationApiService apiService,
        ISettingsService settingsService,
        IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
    {
        ShowViewModelTitle = true;
    }

    public override string ViewModelTitle => "General help";
}
