/*
 * Desktop view model for the chart dialog that adds nothing of its own; its constructor passes the
 * three services unchanged to DiagramControlViewModel, so every behaviour is inherited.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs
{
    public class DiagramControlWpfViewModel : DiagramControlViewModel
    {
        public DiagramControlWpfViewModel(
            ISimulationApiService apiService
            , ISettingsService settingsService
            , IClientCommunicationService comunicationService
            ) : base(apiService,settingsService,comunicationService)
        {
           
        }

      
    }
}
