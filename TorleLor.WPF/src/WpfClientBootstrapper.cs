/*
 * Builds the WPF client's dependency-injection registrations on top of the shared Bootstrapper.
 * The constructor configures logging from nlog.config and registers the host window, configuration
 * and cache. The two overrides call their base versions first and then add Windows-specific
 * services and WPF view models. Because the base registrations run first, the registrations made
 * here follow the shared ones, and each ReplaceViewModel call pairs a shared view model with its
 * WPF subclass.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services;

using SiMon_CommonControls.WPF.Interfaces.Services;
using SiMon_CommonControls.WPF.Services;

using TorleLor.Client.Library;
using TorleLor.Client.Library.Extensions;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Contracts;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Models;
using TorleLor.WPF.ViewModels;

using System.IO;
using System.Windows;
using MahApps.Metro.Controls;

namespace TorleLor.WPF
{
    public class WpfClientBootstrapper : Bootstrapper
    {
        public WpfClientBootstrapper(MetroWindow windowHost, IConfiguration configuration)
        {
            // The path is built from the current working directory, not from the executable's
            // folder, so launching from another directory changes which nlog.config is read.
            var path = Path.Combine(Directory.GetCurrentDirectory(), "nlog.config");
            ConfigureLogging(path);
            // Type inference registers the window under MetroWindow, so consumers resolve
            // MetroWindow rather than MainWindow.
            ServiceCollection.AddSingleton(windowHost);
            ServiceCollection.AddSingleton(configuration);
            ServiceCollection.AddSingleton<DummyCache>();
            // The factory forwards to the DummyCache singleton, so clsCacheBase and DummyCache
            // resolve to the same instance.
            ServiceCollection.AddSingleton<clsCacheBase>(x => x.GetRequiredService<DummyCache>());
        }

        public override void AddCustomServices()
        {
            base.AddCustomServices();
            // The dialog service factory below resolves ILocalStorageService and the messenger
            // when the dialog service is first created.
            AddLocalStorageService();
            //Dialog service
            AddDialogService(x => new MetroDialogService(x.GetRequiredService<ILocalStorageService>(),
                x.GetRequiredService<CommunityToolkit.Mvvm.Messaging.IMessenger>()));
            //JSON-Makro Service

            ServiceCollection.AddMacroEditor();

            ServiceCollection.AddSingleton<IActivityLogServiceWpf, ActivityLogService>();
            // IActivityLogServiceWpf and the shared activity log registration both resolve to the
            // one ActivityLogService singleton.
            AddActivityLogService(x => x.GetRequiredService<IActivityLogServiceWpf>());


            ServiceCollection.AddSingleton<IKeyboardService, WindowsKeyboardService>();

            // A single TraceLogger instance is registered under ILogger.
            ServiceCollection.AddSingleton<ILogger>(new TraceLogger("Wpf-Client"));

            AddClipboardService<WindowsClipboardService>();
            AddDispatcherService<WindowsDispatcherService>();
            AddNotificationManager<NotificationDetailViewModel>();

            AddFileSystemService<WindowsFileSystemService>();
        }

        /// <summary>
        /// Registers the Windows credential handler and the default credential and local storage
        /// services together as singletons.
        /// </summary>
        private void AddLocalStorageService()
        {
            ServiceCollection.AddSingleton<ICredentialHandler, WindowsCredentialHandler>();

            ServiceCollection.AddSingleton<ICredentialService, DefaultCredentialService>();
            AddLocalStorageService<DefaultLocalStorageService>();
        }

        public override void AddViewModels()
        {
            base.AddViewModels();

            // EditorViewModel is registered as transient here and is then paired with
            // EditorWpfViewModel below.
            ServiceCollection.AddTransient<EditorViewModel>();

            // Each call pairs a shared view model with its WPF counterpart.
            ReplaceViewModel<SimulationModelsViewModel, SimulationModelsWpfViewModel>();
            ReplaceViewModel<SimulationRequestViewModel, SimulationRequestWpfViewModel>();
            ReplaceViewModel<SimulationConfigurationViewModel, SimulationConfigurationWpfViewModel>();
            ReplaceViewModel<RemoteDefinitionsViewModel, RemoteDefinitionsWpfViewModel>();
            ReplaceViewModel<SimulationResultsViewModel, SimulationResultsWpfViewModel>();
            ReplaceViewModel<SimulationResultsCalculationViewModel, SimulationResultsCalculationWpfViewModel>();
            ReplaceViewModel<SimulationStatusViewModel, SimulationStatusWpfViewModel>();
            ReplaceViewModel<StartUpViewModel, StartUpWpfViewModel>();
            ReplaceViewModel<SelectSimulationViewModel, SelectSimulationWpfViewModel>();
            ReplaceViewModel<WorkflowsViewModel, WorkflowsWpfViewModel>();
            ReplaceViewModel<ConsumptionPlanViewModel, ConsumptionPlanWpfViewModel>();
            ReplaceViewModel<ConfigurationManagerViewModel, ConfigurationManagerWpfViewModel>();
            ReplaceViewModel<EditorViewModel, EditorWpfViewModel>();
            ReplaceViewModel<FeedbackViewModel, FeedbackWpfViewModel>();
            ReplaceViewModel<DataSourcesViewModel, DataSourcesWpfViewModel>();
            // Modal dialogs are added after the view model pairings.
            ServiceCollection.AddModalDialogs();
        }
    }
}
