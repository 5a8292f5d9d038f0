/*
 * Adds no behaviour of its own: it passes the API, settings and communication services straight to
 * `FeedbackViewModel`.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.WPF.ViewModels;
public class FeedbackWpfViewModel : FeedbackViewModel
{
    public FeedbackWpfViewModel(ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
    {
    }
}
