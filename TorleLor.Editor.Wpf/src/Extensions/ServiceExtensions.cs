/*
 * Registers the macro editor's view models and services in a
 * Microsoft.Extensions.DependencyInjection container. AddMacroEditor is the single public entry
 * point and calls five private grouping methods, each of which returns the same collection.
 * Lifetimes are set per type: editor-wide services and several flyouts are singletons, while
 * factories and many per-use view models are transient. Some registrations resolve through another
 * service: the two manager services are produced by their factories, and base view model types are
 * forwarded to their WPF subclasses. A consumer asking for the base type therefore gets the WPF
 * instance.
 */
using Dragablz;
using Microsoft.Extensions.DependencyInjection;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Interfaces.ViewModels;
using TorleLor.Editor.Interfaces.ViewModels.Factories;
using TorleLor.Editor.Services;
using TorleLor.Editor.ViewModels;
using TorleLor.Editor.ViewModels.Dialogs;
using TorleLor.Editor.ViewModels.Factories;
using TorleLor.Editor.ViewModels.Flyouts;

namespace TorleLor.Editor.Extensions
{
    public static class ServiceExtensions
    {
        /// <summary>
        /// Within these groups each service type is registered once, and the container builds
        /// nothing until a service is requested, so the order of these calls does not change what
        /// resolves.
        /// </summary>
        public static IServiceCollection AddMacroEditor(this IServiceCollection services)
        {
            services.AddFlyoutMenuViewModels();
            services.AddMacroEditorViewModels();
            services.AddFrameworkSpecificViewModels();
            services.AddMacroEditorServices();
            services.AddImportExportServices();

            return services;
        }

        private static IServiceCollection AddMacroEditorViewModels(this IServiceCollection services)
        {
            // As singletons, one editor view model and one active pages view model are shared for
            // the lifetime of the container.
            services.AddSingleton<IMacroEditorViewModel, MacroEditorViewModel>();
            services.AddSingleton<IActivePagesMasterViewModel, ActivePagesWpfViewModel>();

            return services;
        }

        private static IServiceCollection AddFlyoutMenuViewModels(this IServiceCollection services)
        {
            // Flyout menu view models
            services.AddTransient<IEditorItemFlyoutMenuViewModel, EditorItemFlyoutMenuViewModel>();
            // Transient factories give each consumer its own factory object. Whatever state those
            // factories hold is therefore not shared.
            services.AddTransient<IEditorItemFlyoutMenuViewModelFactory, EditorItemFlyoutMenuViewModelFactory>();
            services.AddTransient<ISettingsFlyoutMenuViewModelFactory, SettingsFlyoutMenuViewModelFactory>();
            services.AddTransient<IPreviewLayerViewModelFactory, PreviewLayerViewModelFactory>();
            services.AddTransient<IMacroEditorMainMenuViewModelFactory, MacroEditorMainMenuViewModelFactory>();

            // Flyout view model instances
            services.AddSingleton<EmptyFlyoutViewModel>();
            services.AddSingleton<AnnotationsFlyoutViewModel>();
            services.AddSingleton<ActivityInformationFlyoutViewModel>();
            services.AddTransient<IPagesFlyoutViewModelFactory, PagesFlyoutViewModelFactory>();
            services.AddTransient<PagePropertiesFlyoutViewModel>();
            services.AddTransient<ExecutionOrderFlyoutViewModel>();
            services.AddTransient<ItemLimitFlyoutViewModel>();

            services.AddTransient<EditorActionHistoryItemDetailsViewModel>();

            services.AddTransient<IEditorItemFlyoutViewModelManagerServiceFactory, EditorItemFlyoutViewModelManagerServiceFactory>();
            // Each request for the manager service resolves a new transient factory and returns
            // whatever its GetService gives. Whether that result is new or shared is up to the
            // factory.
            services.AddTransient<IEditorItemFlyoutViewModelManagerService>(provider => provider.GetRequiredService<IEditorItemFlyoutViewModelManagerServiceFactory>().GetService());
            services.AddTransient<IEditorSettingsFlyoutViewModelManagerServiceFactory, EditorSettingsFlyoutViewModelManagerServiceFactory>();
            services.AddTransient<IEditorSettingsFlyoutViewModelManagerService>(provider => provider.GetRequiredService<IEditorSettingsFlyoutViewModelManagerServiceFactory>().GetService());

            return services;
        }

        private static IServiceCollection AddMacroEditorServices(this IServiceCollection services)
        {
            // Every registration in this group is a singleton, so stateful services such as the
            // cache, workspace and history services are shared by all consumers. Any transient
            // that one of them takes in is held for as long as that singleton lives.
            services.AddSingleton<IEditorMacroSNameGenerator, EditorNameGeneratorService>();
            services.AddSingleton<IEditorPageMappingService, EditorPageMappingService>();
            services.AddSingleton<IEditorItemFinderService, EditorItemFinderService>();
            services.AddSingleton<IEditorItemPropertiesService, EditorItemPropertiesService>();
            services.AddSingleton<IEditorItemCreationService, EditorItemCreationService>();
            services.AddSingleton<IEditorPageSearchService, EditorPageSearchService>();
            services.AddSingleton<IEditorWindowHostService, EditorWindowHostService>();
            services.AddSingleton<ICacheService, EditorCacheService>();
            services.AddSingleton<IMacroEditorDialogService, MacroEditorDialogService>();
            services.AddSingleton<IEditorWorkspaceService, EditorWorkspaceService>();
            services.AddSingleton<IActivePagesService, ActivePagesService>();
            services.AddSingleton<IEditorActivityLogService, EditorActivityLogService>();
            services.AddSingleton<IPageService, ApiPageService>();
            services.AddSingleton<IEditorItemServiceManager, EditorItemServiceManager>();
            // IInterTabClient is the Dragablz hook used when a tab is dragged out into a new
            // window. Here one shared EditorPageInterTabClient answers it.
            services.AddSingleton<IInterTabClient, EditorPageInterTabClient>();
            services.AddSingleton<IModelIdFinderService, ModelIdFinderService>();
            services.AddSingleton<IPageActionController, PageActionController>();
            services.AddSingleton<IEditorWorkspaceHistoryService, EditorWorkspaceHistoryService>();

            return services;
        }

        private static IServiceCollection AddImportExportServices(this IServiceCollection services)
        {
            // Each import and export interface maps to a single shared instance, so every consumer
            // of IPageSynchronisationService gets the same object as every other.
            services.AddSingleton<IPageSynchronisationService, PageSynchronisationService>();
            services.AddSingleton<IPageSynchronisationServiceManager, PageSynchronisationServiceManager>();
            services.AddSingleton<IPageExportService, PageExportService>();
            services.AddSingleton<IPageImportService, PageImportService>();

            return services;
        }

        /// <summary>
        /// The WPF subclasses are first registered as concrete types, and the base types are then
        /// mapped onto them below.
        /// </summary>
        private static IServiceCollection AddFrameworkSpecificViewModels(this IServiceCollection services)
        {
            services.AddSingleton<VariablesFlyoutWpfViewModel>();
            services.AddSingleton<SimulationModelsFlyoutWpfViewModel>();
            services.AddSingleton<ArithmeticOperationsFlyoutWpfViewModel>();
            services.AddSingleton<LogicalOperationsFlyoutWpfViewModel>();
            services.AddSingleton<DataSourcesFlyoutWpfViewModel>();
            services.AddTransient<PageImportOverviewWpfViewModel>();
            services.AddTransient<EditorCacheAnalysisWpfViewModel>();
            services.AddTransient<PageSelectionWpfViewModel>();
            services.AddTransient<ModelConfigurationWpfViewModel>();
            services.AddSingleton<ActionHistoryWpfViewModel>();

            // Avoid changes in way if injecting services
            services.AddSingleton<VariablesFlyoutViewModel>(x => x.GetRequiredService<VariablesFlyoutWpfViewModel>());
            services.AddSingleton<SimulationModelsFlyoutViewModel>(x => x.GetRequiredService<SimulationModelsFlyoutWpfViewModel>());
            services.AddSingleton<ArithmeticOperationsFlyoutViewModel>(x => x.GetRequiredService<ArithmeticOperationsFlyoutWpfViewModel>());
            services.AddSingleton<LogicalOperationsFlyoutViewModel>(x => x.GetRequiredService<LogicalOperationsFlyoutWpfViewModel>());
            services.AddSingleton<DataSourcesFlyoutViewModel>(x => x.GetRequiredService<DataSourcesFlyoutWpfViewModel>());
            // In every pair the outer lifetime matches the inner one. The transient pairs
            // therefore still hand out a new WPF instance per request, and the singleton pairs
            // share one.
            services.AddTransient<EditorCacheAnalysisViewModel>(x => x.GetRequiredService<EditorCacheAnalysisWpfViewModel>());
            services.AddTransient<PageImportOverviewViewModel>(x => x.GetRequiredService<PageImportOverviewWpfViewModel>());
            services.AddTransient<PageSelectionViewModel>(x => x.GetRequiredService<PageSelectionWpfViewModel>());
            services.AddTransient<ModelConfigurationViewModel>(x => x.GetRequiredService<ModelConfigurationWpfViewModel>());
            services.AddSingleton<ActionHistoryViewModel>(x => x.GetRequiredService<ActionHistoryWpfViewModel>());

            // This WPF view model is registered only under its interface, so asking for
            // EditorActivityLogWpfViewModel by its own type does not match this registration.
            services.AddSingleton<IEditorActivityLogViewModel, EditorActivityLogWpfViewModel>();

            return services;
        }
    }
}
