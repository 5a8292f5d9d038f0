/*
 * Holds one shared set of HTTP API client services for the app and tracks whether their server is
 * reachable. Each API area is a lazily built service over one of two named HttpClients, and one of
 * them is used only by the result service. When the server address changes, new clients are
 * created; services already built are switched to them, and unbuilt ones are recreated on them.
 * CheckStatus pings the heartbeat endpoint and can also query health, reusing an Online result for
 * about a minute. SetStatus publishes transitions through StatusChanged, and DisableApi makes both
 * checks return early until EnableApi is called.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SiMon_Common.Extensions;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services.Api;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.DTO;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.Services
{
    public partial class SimulationApiService : ObservableObject, ISimulationApiService
    {
        private readonly ISettingsService _SettingsService;
        private readonly IHttpClientFactory _HttpClientFactory;
        /// <summary>
        /// Replaced on every address update; the services get it through their constructor or
        /// through ChangeClient.
        /// </summary>
        private HttpClient _HttpClient;
        private HttpClient _ResultHttpClient;
        private readonly ClientUserInfo _UserInfo;
        /// <summary>
        /// Each [ObservableProperty] field generates a public property that raises PropertyChanged
        /// when set, which is why the class is partial.
        /// </summary>
        [ObservableProperty]
        private DateTime _LastHeartbeat;
        [ObservableProperty]
        private bool _IsDisabled;
        [ObservableProperty]
        private ApiStatus _CurrentStatus;
        [ObservableProperty]
        private bool _IsHealthy;
        [ObservableProperty]
        private DateTime _RunningSince;
        /// <summary>
        /// These are null only until the constructor's InitialiseServices call fills every one,
        /// which is why the accessors below use the null-forgiving operator; afterwards they are
        /// replaced but never reset to null.
        /// </summary>
        private Lazy<IControlApiService>? _ControlService = null;
        private Lazy<IDataSourcesApiService>? _DataSourcesService = null;
        private Lazy<IImageApiService>? _ImagesService = null;
        private Lazy<ISimulationDefinitionApiService>? _SimulationDefinitionService = null;
        private Lazy<IResultApiService>? _ResultService = null;
        private Lazy<IResourcesApiService>? _ResourcesService = null;
        private Lazy<IDefinitionConfigApiService>? _DefinitionConfigService = null;
        private Lazy<IModelConfigApiService>? _ModelConfigService = null;
        private Lazy<IEditorPageApiService>? _EditorPageService = null;
        private Lazy<IEditorPageHistoryApiService>? _EditorPageHistoryService = null;
        private Lazy<IHeartbeatApiService>? _HeartbeatService = null;
        private Lazy<IAuthenticationApiService>? _AuthenticationService = null;
        private Lazy<IBackupApiService>? _BackupService = null;
        private Lazy<IFeedbackApiService>? _FeedbackService = null;
        [ObservableProperty]
        private List<ApiIssueDto> _CurrentIssues = [];

        /// <summary>
        /// No base address is set here, so the services start on whatever the named factory clients
        /// carry. Later changes arrive through ApiServerSettingsChanged, which rebuilds the clients
        /// with the new IP and port.
        /// </summary>
        public SimulationApiService(IHttpClientFactory httpClientFactory, ISettingsService settingsService, ClientUserInfo userInfo)
        {
            _SettingsService = settingsService;
            _HttpClientFactory = httpClientFactory;
            _UserInfo = userInfo;

            _HttpClient = httpClientFactory.CreateClient("api-client");
            _ResultHttpClient = httpClientFactory.CreateClient("api-client-result");

            InitialiseServices(_HttpClient, _ResultHttpClient);
            settingsService.ApiServerSettingsChanged += SettingsService_ApiServerSettingsChanged;
        }

        private void SettingsService_ApiServerSettingsChanged(object? sender, (string Ip, int Port) e)
        {
            UpdateHttpClientAddress(e.Ip, e.Port);
        }

        /// <summary>
        /// Reading any of these builds its service on first access, on the client that was current
        /// when its Lazy was made.
        /// </summary>
        public IControlApiService Controls => _ControlService!.Value;
        public IDataSourcesApiService DataSources => _DataSourcesService!.Value;
        public IImageApiService Images => _ImagesService!.Value;
        public ISimulationDefinitionApiService SimulationDefinitions => _SimulationDefinitionService!.Value;
        public IResultApiService Results => _ResultService!.Value;
        public IResourcesApiService Resources => _ResourcesService!.Value;
        public IDefinitionConfigApiService DefinitionConfigs => _DefinitionConfigService!.Value;
        public IModelConfigApiService ModelConfigs => _ModelConfigService!.Value;
        public IEditorPageApiService EditorPages => _EditorPageService!.Value;
        public IEditorPageHistoryApiService EditorPageHistory => _EditorPageHistoryService!.Value;
        public IHeartbeatApiService Heartbeat => _HeartbeatService!.Value;
        public IAuthenticationApiService Authentication => _AuthenticationService!.Value;
        public IBackupApiService Backup => _BackupService!.Value;
        public IFeedbackApiService Feedback => _FeedbackService!.Value;

        public void UpdateHttpClientAddress()
        {
            // The fallbacks apply when the setting object or its value is null.
            var apiIp = _SettingsService.ApiIp?.Value ?? "http://192.168.101.70";
            var apiPort = _SettingsService.ApiPort?.Value ?? 60161;
            UpdateHttpClientAddress(apiIp, apiPort);
        }

        public void UpdateHttpClientAddress(string url, int port)
        {
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                url = $"http://{url}";
            // Fresh clients are created instead of changing BaseAddress on the old ones, and
            // InitialiseServices then moves the built services over.
            _HttpClient = _HttpClientFactory.CreateClient("api-client");
            _ResultHttpClient = _HttpClientFactory.CreateClient("api-client-result");
            _HttpClient.BaseAddress = new Uri($"{url}:{port}/");
            _ResultHttpClient.BaseAddress = new Uri($"{url}:{port}/");
            InitialiseServices(_HttpClient, _ResultHttpClient);
            System.Diagnostics.Trace.TraceInformation($"Updated http client address to {_HttpClient.BaseAddress}");
        }

        private void InitialiseServices(HttpClient client, HttpClient resultClient)
        {
            InitialiseOrUpdate<IControlApiService, ControlApiService>(ref _ControlService, client);
            InitialiseOrUpdate<IDataSourcesApiService, DataSourcesApiService>(ref _DataSourcesService, client);
            InitialiseOrUpdate<IImageApiService, ImagesApiService>(ref _ImagesService, client);
            InitialiseOrUpdate<ISimulationDefinitionApiService, SimulationDefinitionApiService>(ref _SimulationDefinitionService, client);
            // Only the result service uses the separately configured "api-client-result" client.
            InitialiseOrUpdate<IResultApiService, ResultApiService>(ref _ResultService, resultClient);
            InitialiseOrUpdate<IResourcesApiService, ResourcesApiService>(ref _ResourcesService, client);
            InitialiseOrUpdate<IDefinitionConfigApiService, DefinitionConfigApiService>(ref _DefinitionConfigService, client);
            InitialiseOrUpdate<IModelConfigApiService, ModelConfigApiService>(ref _ModelConfigService, client);
            InitialiseOrUpdate<IEditorPageApiService, MemoryEditorPageApiService>(ref _EditorPageService, client);
            InitialiseOrUpdate<IEditorPageHistoryApiService, EditorPageHistoryApiService>(ref _EditorPageHistoryService, client);
            InitialiseOrUpdate<IHeartbeatApiService, HeartbeatApiService>(ref _HeartbeatService, client);
            InitialiseOrUpdate<IAuthenticationApiService, AuthenticationApiService>(ref _AuthenticationService, client);
            InitialiseOrUpdate<IBackupApiService, BackupApiService>(ref _BackupService, client);
            InitialiseOrUpdate<IFeedbackApiService, FeedbackApiService>(ref _FeedbackService, client);
        }

        private void InitialiseOrUpdate<TInterface, TService>(ref Lazy<TInterface>? service, HttpClient client)
            where TInterface : IApiMessageService
            where TService : TInterface
        {
            // A service that was already built is moved to the given client in place, so its state
            // (e.g. the pages held by MemoryEditorPageApiService) survives an address change; a
            // missing or not-yet-built one is created lazily on the given client.
            if(service is null || !service.IsValueCreated)
            {
                service = InitialiseApiService<TInterface, TService>(client);
            }
            else
            {
                service.Value.ChangeClient(client);
            }
        }

        /// <summary>
        /// TService needs a public constructor taking (HttpClient, ClientUserInfo). Without one,
        /// Activator throws when the property is first read, not here. Lazy's default mode builds
        /// the instance only once, even with concurrent readers.
        /// </summary>
        private Lazy<TInterface> InitialiseApiService<TInterface, TService>(HttpClient client) where TService : TInterface
            => new(() => (TInterface)Activator.CreateInstance(typeof(TService), client, _UserInfo)!);

        public event EventHandler<ApiStatus>? StatusChanged;

        /// <summary>
        /// With the default 3 seconds, CheckStatus is retried back to back until the server answers
        /// or 3 seconds pass, and the last status seen is returned. A delay of 0 or less returns
        /// Offline without any request. The deadline is checked only before each attempt, so a slow
        /// request can run past it.
        /// </summary>
        public async Task<ApiStatus> CheckStatusWithDelay(int secondsDelay = 3, bool checkHealth = true)
        {
            var now = DateTime.Now;
            var targetTime = now.AddSeconds(secondsDelay);

            var apiStatus = ApiStatus.Offline;

            while (true)
            {
                if (DateTime.Now >= targetTime)
                    return apiStatus;

                apiStatus = await CheckStatus(checkHealth: checkHealth);
                // Online and Unhealthy both mean the server answered, so either ends the loop;
                // Offline, Disabled or Testing keep retrying.
                if (apiStatus != ApiStatus.Online && apiStatus != ApiStatus.Unhealthy)
                    continue;
                else
                    break;
            }

            return apiStatus;
        }

        public async Task<ApiStatus> CheckStatus(bool forceHeartbeat = false, bool checkHealth = true)
        {
            if (IsDisabled)
                return ApiStatus.Disabled;
            
            // An Online status whose last heartbeat IsWithin one minute is returned without a
            // request, unless forceHeartbeat is set; any other status always checks again.
            if (forceHeartbeat is false && CurrentStatus == ApiStatus.Online
                && LastHeartbeat.IsWithin(TimeSpan.FromMinutes(1)))
                return CurrentStatus;

            // Raises StatusChanged with Testing before the request, so listeners see a
            // transition even when the final status equals the previous one.
            SetStatus(ApiStatus.Testing);

            var heartbeatResult = await Heartbeat.CheckHeartbeat();
            // IsT0 marks the first, successful case of the OneOf result. LastHeartbeat is stamped
            // only on success, so a failed ping leaves the cache timestamp as it was.
            var heartbeatSuccess = heartbeatResult.IsT0;

            if (heartbeatSuccess)
            {
                LastHeartbeat = DateTime.Now;
                if (checkHealth)
                {
                    var healthy = await CheckHealth();
                    return healthy ? SetStatus(ApiStatus.Online) : SetStatus(ApiStatus.Unhealthy);
                }
            }

            // This is reached when the heartbeat failed, giving Offline, or when checkHealth is
            // false, giving Online from the heartbeat alone.
            return heartbeatSuccess ? SetStatus(ApiStatus.Online) : SetStatus(ApiStatus.Offline);
        }

        public async Task<bool> CheckHealth()
        {
            if (IsDisabled)
                return false;

            var healthResult = await Heartbeat.GetApiHealthStatus();
            // If the health request does not yield its first case, false is returned and
            // IsHealthy, RunningSince and CurrentIssues stay as they were, so CheckStatus reports
            // Unhealthy.
            if(healthResult.TryPickT0(out var success, out var other) is false)
                return false;

            var unhealthy = success.Value.HasIssues;
            RunningSince = success.Value.RunningSince;
            IsHealthy = !unhealthy;

            // The list is cleared and refilled in place, so the CurrentIssues instance stays the
            // same and its generated setter is not called.
            CurrentIssues.Clear();
            CurrentIssues.AddRange(success.Value.Issues);

            return IsHealthy;
        }

        public async Task<ApiStatus> EnableApi(bool checkStatus = true, bool checkHealth = true)
        {
            // With checkStatus false the status becomes Offline without contacting the server, and
            // the next CheckStatus finds the real state.
            IsDisabled = false;
            if (checkStatus is false)
                return SetStatus(ApiStatus.Offline);

            return await CheckStatus(checkHealth: checkHealth);
        }

        public void DisableApi()
        {
            // This is set before SetStatus, so StatusChanged handlers that call CheckStatus or
            // CheckHealth already get Disabled or false.
            IsDisabled = true;
            SetStatus(ApiStatus.Disabled);
        }

        private ApiStatus SetStatus(ApiStatus newStatus)
        {
            var oldStatus = CurrentStatus;
            CurrentStatus = newStatus;

            // StatusChanged fires only on a real change. The new status is returned so that
            // callers can write return SetStatus(...) directly.
            if(newStatus != oldStatus)
                StatusChanged?.Invoke(this, newStatus);
            return newStatus;
        }
    }
}
