using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.Interfaces.ServiceManager
{
    /// <summary>
    /// Base set of services shared by every view model service manager: API access, settings and
    /// client communication.
    /// </summary>
    public interface IViewModelServiceManager
    {
        public ISimulationApiService ApiService { get; }
        public ISettingsService SettingsService { get; }
        public IClientCommunicationService CommunicationService { get; }
    }
}
