/*
 * Registers the client's dependencies on an IServiceCollection: named HTTP clients for the API
 * (real or a local fake), NLog logging, application services, service managers, view models and
 * control view models. Most types are singletons, so every consumer shares one instance and its
 * state. A few view models are transient, so each resolution yields a fresh object. Several
 * interfaces are forwarded through factory lambdas to an already registered singleton, so the
 * interface and the concrete type resolve to the same instance.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NLog;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;
using SiMon_Common.Utility;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Client.Library.Services.ServiceManager;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Client.Library.ViewModels.Dialogs;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Contracts.Validation;
using TorleLor.Logging.Extensions;
using TorleLor.Client.Library.Models.ConsumptionPlan;
using TorleLor.Client.Library.Models.ConsumptionPlan.WeeklyConsumptionPlan;
using TorleLor.SimulationModels.ConsumptionPlan;

namespace TorleLor.Client.Library
{
    public static class ServiceExtensions
    {
        public static void AddHttpClients(this IServiceCollection services, IConfiguration configuration, string? url = null,
                                                   int? port = null, int? apiSubNr = null)
        {
            url ??= configuration.GetValue<string>("api:url");
            port ??= configuration.GetValue<int>("api:port");

            string subNrPrefix = "";

            // The trailing slash in the prefix matters because HttpClient resolves relative
            // request paths against the base address, and a base without a final slash would drop
            // its last segment.
            if( apiSubNr != null)
            {
                subNrPrefix = $"s{apiSubNr}/";
            }

            // The configure lambda runs when a client with this name is created, not at
            // registration, using the captured url, port and prefix; ordinary requests get a
            // 10-second timeout.
            services.AddHttpClient("api-client", config =>               
            {
                config.BaseAddress = new Uri($"{url}:{port}/{subNrPrefix}");
                config.Timeout = TimeSpan.FromSeconds(10);
            });

            // Same base address as "api-client" but with a 5-minute timeout, so callers choose
            // this name for requests expected to run long.
            services.AddHttpClient("api-client-result", config =>
            {
                config.BaseAddress = new Uri($"{url}:{port}/{subNrPrefix}");
                config.Timeout = TimeSpan.FromMinutes(5);
            });
        }

        /// <summary>
        /// Registers both client names against a fixed local address with a 3-second timeout, so
        /// code that asks for either name still gets a client and requests fail quickly when
        /// nothing answers there.
        /// </summary>
        public static void AddFakeHttpClients(this IServiceCollection services)
        {
            services.AddHttpClient("api-client", config =>
            {
                config.BaseAddress = new Uri($"http://localhost:1234");
                config.Timeout = TimeSpan.FromSeconds(3);
            });

            services.AddHttpClient("api-client-result", config =>
            {
                config.BaseAddress = new Uri($"http://localhost:1234");
                config.Timeout = TimeSpan.FromSeconds(3);
            });
        }

        /// <summary>
        /// NLog's global configuration is loaded from the file first, and only then is the logging
        /// manager registered through AddLoggingManager.
        /// </summary>
        public static void AddNLogLogging(this IServiceCollection services, string configPath)
        {
            LogManager.Setup().LoadConfigurationFromFile(configPath);

            services.AddLoggingManager();
        }

        public static void AddServices(this IServiceCollection services)
        {
            // WeakReferenceMessenger.Default is the process-wide instance, so an injected
            // IMessenger and direct uses of Default are the same messenger; it holds recipients
            // weakly, so they can be collected without unregistering.
            var messenger = WeakReferenceMessenger.Default;
            services.AddSingleton<IMessenger>(messenger);

            services.AddSingleton<IClientSqliteHandler, ClientSqliteHandler>();
            // Forwarding makes ISqliteHandler resolve to the same ClientSqliteHandler as
            // IClientSqliteHandler, rather than a second separate instance.
            services.AddSingleton<ISqliteHandler>(provider => provider.GetRequiredService<IClientSqliteHandler>());

            services.AddSingleton<IStorageService, ClientSqliteStorageService>();
            services.AddSingleton<ISettingsService, SettingsService>();
            services.AddSingleton<IModelDisplayCacheService, ModelDisplayCacheService>();
            services.AddSingleton<ILocalisedDialogService, LocalisedDialogService>();
            services.AddSingleton<ISimulationApiService, SimulationApiService>();
            services.AddSingleton<ISimulationResultCache, SimulationResultCache>();
            services.AddSingleton<ISimulationResourceCacheService, SimulationResourceCacheService>();
            services.AddSingleton<IModelConfigurationBuilder, ModelConfigurationBuilder>();
            services.AddSingleton<IModelConfigurationStorageService, ModelConfigurationStorageService>();
            services.AddSingleton<IDefinitionConfigurationService, DefinitionConfigurationService>();
            services.AddSingleton<IVersionNumberService, DefaultVersionNumberService>();
            services.AddSingleton<IValidationLogService, ClientValidationLogService>();
            services.AddSingleton<IUserStateService, UserStateService>();
            services.AddSingleton<IStartSimulationService, StartSimulationService>();
            services.AddSingleton<IClientUserService, ClientUserService>();
            // This instance is created right away at registration and resolved by its concrete
            // type ClientUserInfo, so all consumers share it.
            services.AddSingleton(new ClientUserInfo());
            services.AddSingleton<IWorkflowService, WorkflowService>();
            services.AddSingleton<IClientCommunicationService, CommunicationService>();
            // Same forwarding as the SQLite handler: both communication interfaces resolve to one
            // CommunicationService.
            services.AddSingleton<ICommunicationService>(p => p.GetRequiredService<IClientCommunicationService>());
            services.AddSingleton<IImageHandlerService, ImageHandlerService>();
            services.AddSingleton<IConsumptionPlanFactory, TypicalFixedWeekly24HoursPlanFactory>();
            services.AddSingleton<IConsumptionPlanStrategy, ConsumptionPlanStrategy>();
        }

        public static void AddServiceManager(this IServiceCollection services)
        {
            services.AddSingleton<IConfigurationManagerServiceManager, ConfigurationManagerServiceManager>();
            services.AddSingleton<IEditorServiceManager, EditorServiceManager>();
        }

        public static void AddViewModels(this IServiceCollection services)
        {
            services.AddSingleton<MainViewModel>();
            services.AddSingleton<NavigationViewModel>();
            // Interface registrations forward to the concrete singletons, so resolving
            // NavigationViewModel or INavigationViewModel returns the same object; the status bar
            // and main menu follow the same pattern.
            services.AddSingleton<INavigationViewModel>(p => p.GetRequiredService<NavigationViewModel>());
            services.AddSingleton<ApiStatusViewModel>();
            services.AddSingleton<StatusBarViewModel>();
            services.AddSingleton<IStatusBarViewModel>(p => p.GetRequiredService<StatusBarViewModel>());
            services.AddSingleton<MainTopMenuViewModel>();
            services.AddSingleton<IMainMenuViewModel>(p => p.GetRequiredService<MainTopMenuViewModel>());
            services.AddSingleton<StartUpViewModel>();
            services.AddSingleton<SettingsViewModel>();
            
            // Transient, so each resolution builds a new login view model and no input or state
            // carries over from an earlier one.
            services.AddTransient<UserLoginViewModel>();

            services.AddSingleton<SimulationStatusViewModel>();
            services.AddSingleton<SimulationResultsViewModel>();
            services.AddSingleton<SimulationModelsViewModel>();
            services.AddSingleton<ModelConfigurationsViewModel>();   
            services.AddSingleton<LocalDefinitionsViewModel>();
            services.AddSingleton<RemoteDefinitionsViewModel>();
            services.AddSingleton<DataSourcesViewModel>();
            services.AddSingleton<EditorImageHandlerViewModel>();
            
            // These are transient: each request gets a new instance, but a singleton that takes
            // one in its constructor keeps that single instance for as long as it lives.
            services.AddTransient<ConsumptionPlanViewModel>();
            services.AddTransient<SimulationResultViewModel>();
            services.AddTransient<SimulationResultsCalculationViewModel>();
            services.AddTransient<CreateSimulationViewModel>();

            services.AddSingleton<SelectSimulationViewModel>();
            services.AddSingleton<SimulationConfigurationViewModel>();
            services.AddSingleton<WorkflowsViewModel>();
            services.AddSingleton<HelpViewModel>();
            services.AddSingleton<FeedbackViewModel>();

            services.AddSingleton<DebugTargetViewModel>();
        }

        /// <summary>
        /// Unlike the other registration methods, this returns the collection so calls can be
        /// chained; both control view models are transient.
        /// </summary>
        public static IServiceCollection AddControlViewModels(this IServiceCollection services)
        {
            services.AddTransient<MapsControlViewModel>();
            services.AddTransient<ReadOnlyEditorControlViewModel>();

            return services;
        }

    }
}
