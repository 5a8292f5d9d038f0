using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;
/// <summary>
/// Import is split into reading the file and then updating the cache, so a file that fails to read
/// never touches the cache.
/// </summary>
public interface IPageImportService
{

    /// <summary>
    /// Loads a given .pageexport file and returns the EditorPageExport object (and a bool to indicate of the 
    /// export file was read successfully or not.
    /// </summary>
    bool TryLoadingPageExportFile(string exportFilePath, out EditorPageExport? pageExport);

    /// <summary>
    /// For an <see cref="EditorPageExport"/> that has been imported, this method will add the loaded data so
    /// that it can be accessed by the finder method and visible in all relevant views of the Macro Editor.
    /// </summary>
    void UpdateCacheForImport(EditorItemCache itemCache);
}
