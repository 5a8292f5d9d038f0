/*
 * Registers the dialog controller and the dialog view models with the dependency injection
 * container. The controller is a single singleton, and the interface registration resolves that
 * same instance instead of creating a second one. Each dialog view model is registered as a
 * transient Wpf subclass. The factory for its base type resolves that subclass, so asking for the
 * base type returns a new Wpf instance each time.
 */
using Microsoft.Extensions.DependencyInjection;
using TorleLor.Client.Library.Interfaces;
using TorleLor.Client.Library.ViewModels;
using TorleLor.Client.Library.ViewModels.Dialogs;

namespace TorleLor.Client.Library.Extensions {
    /// <summary>
    /// Stellt Erweiterungsmethoden für die Dienstregistrierung bereit.
    /// </summary>
    public static class ServiceExtensions {
        /// <summary>
        /// Fügt die modale Steuerungsdienste zum Diensteinsammlung hinzu. 
        /// </summary>
        /// <param name="services">Die bereits vorhandenen registrierten Dienste.</param>
        /// <returns>Die Instanz der <see cref="IServiceCollection"/>.</returns>
        public static IServiceCollection AddModalDialogs(this IServiceCollection services) {
            // ModalDialog
            services.AddSingleton<ModalDialogControllerViewModel>();
            // Going through the concrete singleton means consumers of the interface and of the
            // class share one controller; a plain AddSingleton of interface to class would build a
            // separate instance.
            services.AddSingleton<IModalDialogControllerViewModel>(p=>p.GetRequiredService<ModalDialogControllerViewModel>());

            // Dialog-ViewModels
            services.AddTransient<DiagramControlWpfViewModel>();
            // A request for the base type returns the Wpf subclass. Each dialog pair below follows
            // the same pattern, and every resolution creates a new instance.
            services.AddTransient<DiagramControlViewModel>(x => x.GetRequiredService<DiagramControlWpfViewModel>());

            services.AddTransient<DataSourceTypeSelectionWpfViewModel>();
            services.AddTransient<DataSourceTypeSelectionViewModel>(x => x.GetRequiredService<DataSourceTypeSelectionWpfViewModel>());

            services.AddTransient<ExcelImportControlWpfViewModel>();
            services.AddTransient<ExcelImportControlViewModel>(x => x.GetRequiredService<ExcelImportControlWpfViewModel>());

            services.AddTransient<CsvImportWpfViewModel>();
            services.AddTransient<CsvImportViewModel>(x => x.GetRequiredService<CsvImportWpfViewModel>());

            services.AddTransient<ImportDataTransformationWpfViewModel>();
            services.AddTransient<ImportDataTransformationViewModel>(x => x.GetRequiredService<ImportDataTransformationWpfViewModel>());

            return services;
        }
    }
}
