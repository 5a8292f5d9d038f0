/*
 * Assembles the client's dependency-injection container. A subclass picks a constructor, may call
 * the fluent Add methods to register its own implementations, and then calls Build, which runs
 * FinishBeforeBuild to fill the remaining slots with defaults before creating the provider.
 * Single-slot registrations are guarded by private flags, so the first call for a slot wins and
 * later calls, including the defaults, return without registering. The IfMissing methods look in
 * the collection itself, so they also respect registrations made directly on it. Configuration is
 * either supplied by the caller or produced by BuildConfiguration, which layers an optional
 * appsettings.json over in-memory defaults.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;
using SiMon_Common.Services.Notifications;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.Services;
using TorleLor.Client.Library.Services.Empty;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Client.Library.ViewModels.Empty;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Services;
using TorleLor.Editor.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection.Metadata;
using System.Security.Principal;
using System.Text.Json.Serialization;
using SiMon_Classes;

namespace TorleLor.Client.Library
{
    public abstract class Bootstrapper
    {
        /// <summary>
        /// Every registration from this class goes into this collection, and Build creates the
        /// provider from it.
        /// </summary>
        protected readonly IServiceCollection ServiceCollection;
        /// <summary>
        /// Passed to AddHttpClients. It is added to the collection only by the constructors that
        /// build it themselves.
        /// </summary>
        protected readonly IConfiguration _Configuration;



        /// <summary>
        /// Each flag is set only by its matching Add method, so it sees registrations made through
        /// that method and not those added directly to ServiceCollection.
        /// </summary>
        private bool _LocalStorageServiceWasAdded;
        private bool _FileSystemServiceWasAdded;
        private bool _NotificationServiceWasAdded;
        private bool _ActivityLogServiceWasAdded;
        private bool _ClipboardServiceWasAdded;
        private bool _DialogServiceWasAdded;
        private bool _DispatcherServiceWasAdded;

        private bool _LoggingWasConfigured;
        /// <summary>
        /// Set only by AddHttpClients. AddHttpClientsIfMissing reads this flag but never sets it.
        /// </summary>
        private bool _HttpClientsHaveBeenAdded;
        /// <summary>
        /// Set at the end of FinishBeforeBuild, so calling Build again does not register the
        /// defaults a second time.
        /// </summary>
        private bool _ServicesHaveBeenAdded;

        /// <summary>
        /// Builds configuration from the in-memory defaults plus the optional appsettings.json, and
        /// registers it as the IConfiguration singleton.
        /// </summary>
        protected Bootstrapper()
        {
            ServiceCollection = new ServiceCollection();
            _Configuration = BuildConfiguration();
            ServiceCollection.AddSingleton(_Configuration);
        }

        /// <summary>
        /// The supplied configuration is used only for AddHttpClients and is not added to the
        /// collection, so the caller must register it if IConfiguration has to be resolvable.
        /// </summary>
        protected Bootstrapper(IConfiguration config)
        {
            ServiceCollection = new ServiceCollection();
            _Configuration = config;
        }

        /// <summary>
        /// Registers into a collection owned by the caller, and adds the built configuration to it
        /// as IConfiguration.
        /// </summary>
        protected Bootstrapper(IServiceCollection serviceCollection)
        {
            ServiceCollection = serviceCollection;
            _Configuration = BuildConfiguration();
            serviceCollection.AddSingleton(_Configuration);
        }

        /// <summary>
        /// Neither builds nor registers configuration; the caller supplies both the collection and
        /// the configuration.
        /// </summary>
        protected Bootstrapper(IServiceCollection serviceCollection, IConfiguration config)
        {
            ServiceCollection = serviceCollection;
            _Configuration = config;
        }

        /// <summary>
        /// An override that does not call the base skips these registrations, including the editor
        /// view models.
        /// </summary>
        public virtual void AddViewModels()
        {
            this.ServiceCollection.AddViewModels();
            this.ServiceCollection.AddControlViewModels();

            AddEditorViewModel();
        }

        /// <summary>
        /// ViewModels that need mappings are added separately.
        /// </summary>
        private void AddEditorViewModel()
        {
            // Transient, so each resolution creates a new view model.
            ServiceCollection.AddTransient<EditorViewModel>();
            ServiceCollection.AddTransient<ConfigurationManagerViewModel>();
        }


        /// <summary>
        /// Override in Client to add client-specific services.
        /// </summary>
        public virtual void AddCustomServices()
        {
        }


        /// <summary>
        /// FinishBeforeBuild later calls this with NotificationDetailViewModel, and that default is
        /// skipped if a client has already registered its own type here.
        /// </summary>
        public Bootstrapper AddNotificationManager<TNotificationViewModel>()
            where TNotificationViewModel : BaseNotificationDetailViewModel
        {
            if (this._NotificationServiceWasAdded) return this;

            this.ServiceCollection.AddNotificationManager<TNotificationViewModel>();
            this._NotificationServiceWasAdded = true;
            return this;
        }

        public Bootstrapper ConfigureLogging(string pathToConfigurationFile)
        {
            if (this._LoggingWasConfigured) return this;

            // The path is handed to the NLog setup unchanged. Only the first call's path is used.
            ServiceCollection.AddNLogLogging(pathToConfigurationFile);
            this._LoggingWasConfigured = true;
            return this;
        }

        public Bootstrapper AddDispatcherService<T>()
            where T : class, IDispatcherService
        {
            if (this._DispatcherServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<IDispatcherService, T>();
            this._DispatcherServiceWasAdded = true;
            return this;
        }


        /// <summary>
        /// This overload and the generic overload share one flag, so whichever runs first decides
        /// the implementation.
        /// </summary>
        public Bootstrapper AddActivityLogService(Func<IServiceProvider, IActivityLogService> implementationFactory)
        {
            if (this._ActivityLogServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<IActivityLogService>(implementationFactory);
            this._ActivityLogServiceWasAdded = true;
            return this;
        }

        public Bootstrapper AddActivityLogService<T>()
            where T : class, IActivityLogService
        {
            if (this._ActivityLogServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<IActivityLogService, T>();
            this._ActivityLogServiceWasAdded = true;
            return this;
        }

        public Bootstrapper AddClipboardService<T>()
            where T : class, IClipboardService
        {
            if (this._ClipboardServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<IClipboardService, T>();
            this._ClipboardServiceWasAdded = true;
            return this;
        }

        /// <summary>
        /// The generic argument is inferred from the parameter's static type, so the instance is
        /// registered as IBasicDialogService rather than as its concrete class. The factory
        /// overload shares this flag.
        /// </summary>
        public Bootstrapper AddDialogService(IBasicDialogService serviceImplementation)
        {
            if (this._DialogServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton(serviceImplementation);
            this._DialogServiceWasAdded = true;
            return this;
        }

        public Bootstrapper AddDialogService(Func<IServiceProvider, IBasicDialogService> implementationFactory)
        {
            if (this._DialogServiceWasAdded) return this;

            // The service type is inferred from the factory's return type, IBasicDialogService.
            // The factory runs when the service is first resolved.
            this.ServiceCollection.AddSingleton(implementationFactory);
            this._DialogServiceWasAdded = true;
            return this;
        }


        /// <summary>
        /// This overload, the factory overload and the generic overload share one flag, so only the
        /// first of them registers anything.
        /// </summary>
        public Bootstrapper AddLocalStorageService(ILocalStorageService serviceImplementation)
        {
            if (this._LocalStorageServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton(serviceImplementation);
            this._LocalStorageServiceWasAdded = true;
            return this;
        }


        public Bootstrapper AddLocalStorageService(Func<IServiceProvider, ILocalStorageService> implementationFactory)
        {
            if (this._LocalStorageServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton(implementationFactory);
            this._LocalStorageServiceWasAdded = true;
            return this;
        }

        public Bootstrapper AddLocalStorageService<T>()
            where T : class, ILocalStorageService
        {
            if (this._LocalStorageServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<ILocalStorageService, T>();
            this._LocalStorageServiceWasAdded = true;
            return this;
        }

        public Bootstrapper AddFileSystemService<T>()
            where T : class, IFileSystemService
        {
            if (this._FileSystemServiceWasAdded) return this;

            this.ServiceCollection.AddSingleton<IFileSystemService, T>();
            this._FileSystemServiceWasAdded = true;
            return this;
        }

        /// <summary>
        /// The configuration and the optional url, port and apiSubNr values are forwarded together.
        /// Only the first call registers clients.
        /// </summary>
        public Bootstrapper AddHttpClients(string? url = null, int? port = null, int? apiSubNr = null)
        {
            if (this._HttpClientsHaveBeenAdded) return this;

            this.ServiceCollection.AddHttpClients(this._Configuration, url, port, apiSubNr);
            this._HttpClientsHaveBeenAdded = true;
            return this;
        }

        /// <summary>
        /// Adds fake clients only when AddHttpClients has not run. The flag stays false, so a later
        /// AddHttpClients call still adds its own registrations.
        /// </summary>
        public Bootstrapper AddHttpClientsIfMissing()
        {
            if (this._HttpClientsHaveBeenAdded) return this;

            this.ServiceCollection.AddFakeHttpClients();
            return this;
        }

        /// <summary>
        /// Each check scans the whole collection for any descriptor of the service type, whatever
        /// its source, and only missing types get an empty singleton plus a trace warning.
        /// AddPageServiceIfMissing and AddItemFinderServiceIfMissing must therefore run before this
        /// method to take effect; afterwards they find the empty implementation already in place
        /// and return.
        /// </summary>
        public Bootstrapper AddEditorServicesIfMissing()
        {
            // Only add if not already registered
            if (!ServiceCollection.Any(x => x.ServiceType == typeof(ICacheService)))
                AddWithEmptyImplementation<ICacheService, EmptyCacheService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IPageService)))
                AddWithEmptyImplementation<IPageService, EmptyPageService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IPageImportService)))
                AddWithEmptyImplementation<IPageImportService, EmptyPageImportService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IEditorItemFinderService)))
                AddWithEmptyImplementation<IEditorItemFinderService, EmptyEditorItemFinderService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IEditorWorkspaceService)))
                AddWithEmptyImplementation<IEditorWorkspaceService, EmptyEditorWorkspaceService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IEditorWorkspaceHistoryService)))
                AddWithEmptyImplementation<IEditorWorkspaceHistoryService, EmptyEditorWorkspaceHistoryService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IModelIdFinderService)))
                AddWithEmptyImplementation<IModelIdFinderService, EmptyModelIdFinderService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IPageActionController)))
                AddWithEmptyImplementation<IPageActionController, EmptyPageActionController>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IPageSynchronisationService)))
                AddWithEmptyImplementation<IPageSynchronisationService, EmptyPageSynchronisationService>(ServiceLifetime.Singleton);

            if (!ServiceCollection.Any(x => x.ServiceType == typeof(IMacroEditorViewModel)))
                AddWithEmptyImplementation<IMacroEditorViewModel, EmptyMacroEditorViewModel>(ServiceLifetime.Singleton);

            // Unlike the checks above, this one is keyed on a class type rather than an interface.
            if (!ServiceCollection.Any(x => x.ServiceType == typeof(clsCacheBase)))
                AddWithEmptyImplementation<clsCacheBase, DummyCache>(ServiceLifetime.Singleton);

            return this;
        }

        /// <summary>
        /// Checks the collection rather than a flag, so a registration made directly on
        /// ServiceCollection also suppresses this one.
        /// </summary>
        public Bootstrapper AddModalDialogControllerViewModelIfMissing<T>()
            where T : class, IModalDialogControllerViewModel
        {
            // Only add if not already registered
            if (ServiceCollection.Any(x => x.ServiceType == typeof(IModalDialogControllerViewModel)))
                return this;

            ServiceCollection.AddSingleton<IModalDialogControllerViewModel, T>();
            return this;
        }

        public Bootstrapper AddPageServiceIfMissing<T>()
            where T : class, IPageService
        {
            // Only add if not already registered
            if (ServiceCollection.Any(x => x.ServiceType == typeof(IPageService)))
                return this;

            ServiceCollection.AddSingleton<IPageService, T>();
            return this;
        }

        public Bootstrapper AddItemFinderServiceIfMissing<T>()
            where T : class, IEditorItemFinderService
        {
            // Only add if not already registered
            if (ServiceCollection.Any(x => x.ServiceType == typeof(IEditorItemFinderService)))
                return this;

            ServiceCollection.AddSingleton<IEditorItemFinderService, T>();
            return this;
        }

        public void ConfigureAutoMapper()
        {
            // AutoMapper loads the profiles from the assembly that contains MappingProfiles.
            ServiceCollection.AddAutoMapper([typeof(MappingProfiles)]);
        }

        public void FinishBeforeBuild()
        {
            // Stops a second call from registering everything again, for example when Build runs
            // twice.
            if (this._ServicesHaveBeenAdded) return;

            // Add everything we can by default.
            this.ServiceCollection.AddServices();
            this.ServiceCollection.AddServiceManager();
            // The view models and AddCustomServices run before the defaults, so an override can
            // register its own implementations through the guarded Add methods and the defaults
            // below are then skipped.
            this.AddViewModels();
            this.AddCustomServices();
            this.ConfigureAutoMapper();
            this.AddClipboardService<EmptyClipboardService>();
            this.AddActivityLogService<TracingActivityLogService>();
            this.AddDispatcherService<DefaultDispatcherService>();
            this.AddLocalStorageService<MemoryLocalStorageService>();
            this.AddNotificationManager<NotificationDetailViewModel>();
            // The factory runs on first resolution. At that point GetRequiredService throws if no
            // IMessenger is registered.
            this.AddDialogService(x => new EmptyDialogService(x.GetRequiredService<IMessenger>()));
            this.AddFileSystemService<DefaultFileSystemService>();
            // The path is resolved against the current working directory, so starting the process
            // from another directory changes which file is used.
            this.ConfigureLogging(Path.Combine(Directory.GetCurrentDirectory(), "nlog-default.config"));
            this.AddModalDialogControllerViewModelIfMissing<EmptyModalDialogControllerViewModel>();

            // Runs last, so the collection checks see everything registered above, including
            // registrations from AddCustomServices.
            this.AddEditorServicesIfMissing();
            this.AddHttpClientsIfMissing();

            this._ServicesHaveBeenAdded = true;
        }

        public IServiceProvider Build()
        {
            // Each call creates a new provider with its own singleton instances; FinishBeforeBuild
            // registers its defaults only on the first call.
            this.FinishBeforeBuild();
            return this.ServiceCollection.BuildServiceProvider();
        }

        public static IConfiguration BuildConfiguration(Dictionary<string, string>? initialSettings = null)
        {
            // Defaults apply only when no dictionary is passed. A supplied dictionary replaces
            // them completely, so api:url and api:port are present only if the caller includes
            // them.
            if (initialSettings == null) {
                initialSettings = new Dictionary<string, string>() {
                    {"api:url","http://localhost"},
                    {"api:port","60161"}
                };
            }

            // Later sources override earlier ones, so an api:port in appsettings.json replaces
            // 60161. The file is optional, so a missing file leaves the in-memory values in
            // effect.
            var builder = new ConfigurationBuilder()
                    .AddInMemoryCollection(initialSettings)
                    .SetBasePath(Directory.GetCurrentDirectory())
                    .AddJsonFile("appsettings.json", optional: true);

            return builder.Build();
        }

        /// <summary>
        /// Registers TNew under its own type and forwards TOld to it with the old lifetime. For
        /// example, if TOld was a singleton, resolving TOld and resolving TNew return the same TNew
        /// instance. If TOld has no registration, the method does nothing. Only the first matching
        /// descriptor is removed.
        /// </summary>
        protected void ReplaceViewModel<TOld, TNew>()
            where TOld : class
            where TNew : class, TOld
        {
            var oldDescriptor = ServiceCollection.FirstOrDefault(x => x.ServiceType == typeof(TOld));
            if (oldDescriptor is null) return;

            ServiceCollection.Remove(oldDescriptor);
            // The lifetime is still readable after removal, because the descriptor object itself
            // is unchanged.
            var lifetime = oldDescriptor.Lifetime;

            var newConcreteDescriptor = new ServiceDescriptor(
                typeof(TNew),
                typeof(TNew),
                lifetime);

            // The factory resolves TNew through the provider, so the TOld registration shares
            // TNew's instance for singleton and scoped lifetimes.
            var forwardingDescriptor = new ServiceDescriptor(
                typeof(TOld),
                provider => provider.GetRequiredService<TNew>(),
                lifetime);

            ServiceCollection.Add(newConcreteDescriptor);
            ServiceCollection.Add(forwardingDescriptor);
        }

        private void AddWithEmptyImplementation<TService, TImplementation>(ServiceLifetime lifetime = ServiceLifetime.Singleton)
        where TService : class
        where TImplementation : class, TService
        {
            // Adds unconditionally; callers decide beforehand whether the service is missing.
            var descriptor = new ServiceDescriptor(typeof(TService), typeof(TImplementation), lifetime);
            ServiceCollection.Add(descriptor);

            // Writes the short type name, so the trace output lists which services fell back to
            // empty implementations.
            Trace.TraceWarning($"Added empty service for service '{typeof(TService).Name}'");
        }


    }
}
