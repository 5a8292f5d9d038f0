/*
 * A Wpf subclass that passes its three injected services unchanged to the shared import data
 * transformation view model and adds no members.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels.Dialogs {
    public class ImportDataTransformationWpfViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) : ImportDataTransformationViewModel(apiService, settingsService, communicationService) {

    }
}
