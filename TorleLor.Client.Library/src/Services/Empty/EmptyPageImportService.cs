/*
 * Implements page import with no behaviour: loading always fails and cache updates are ignored.
 */
namespace TorleLor.Client.Library.Services.Empty;

public class EmptyPageImportService : TorleLor.Editor.Interfaces.Services.IPageImportService
{
    public bool TryLoadingPageExportFile(string exportFilePath, out TorleLor.Editor.Models.EditorPageExport pageExport)
    {
        // The out value is null. Callers must check the false return before using pageExport.
        pageExport = null!;
        return false;
    }

    public void UpdateCacheForImport(TorleLor.Editor.Models.EditorItemCache itemCache)
    {
    }
}
