using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// Page synchronisation without import or export: the service is its own exporter, which reports
/// no existing export and writes nothing, and imports go to the empty import service.
/// </summary>
public class EmptyPageSynchronisationService : IPageSynchronisationService, IPageExportService
{
    public IPageExportService Export => this;
    public IPageImportService Import { get; } = new EmptyPageImportService();

    /// <summary>
    /// Null even though the type is non-nullable; nothing here needs the shared dependencies.
    /// </summary>
    public IPageSynchronisationServiceManager ServiceManager => null!;

    public string GeneratePageHeaderFileNameSuggestion(EditorPage item) => string.Empty;

    public bool DoesPageExportAlreadyExist(EditorPage pages, string directoryPath, string fileName) => false;

    public bool DoesPageExportAlreadyExist(List<EditorPage> pages, string directoryPath) => false;

    public async Task<bool> ExportPageConfiguration(EditorPage page, string directoryPath, string filename, bool overwriteExistingFiles = false)
    {
        await Task.CompletedTask;
        return false;
    }

    public async Task<bool> ExportPageConfiguration(List<EditorPage> items, string directoryPath, bool overwriteExistingFiles = false)
    {
        await Task.CompletedTask;
        return false;
    }
}
