using System.Collections.Generic;
using System.Threading.Tasks;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Interfaces.Services;
public interface IPageExportService
{
    /// <summary>
    /// Takes a given page and generates a file name suggestion that includes a sequenceID
    /// </summary>
    /// <param name="item">The page for which the file name should be generated</param>
    string GeneratePageHeaderFileNameSuggestion(EditorPage item);
    /// <summary>
    /// The single-page overload checks one explicit file name; the list overload takes no name and
    /// has to derive one for each page.
    /// </summary>
    bool DoesPageExportAlreadyExist(EditorPage pages, string directoryPath, string fileName);
    /// <summary>
    /// Checking before export lets the caller ask the user whether to overwrite, because export
    /// does not replace existing files unless told to.
    /// </summary>
    bool DoesPageExportAlreadyExist(List<EditorPage> pages, string directoryPath);
    /// <summary>
    /// Exports all aspects (info, data, save order, etc.) of the given page as a single .pageexport file
    /// </summary>
    Task<bool> ExportPageConfiguration(EditorPage page, string directoryPath, string filename, bool overwriteExistingFiles = false);
    /// <summary>
    /// Exports all aspects (info, data, save order, etc.) of the given pages as single .pageexport files
    /// </summary>
    Task<bool> ExportPageConfiguration(List<EditorPage> items, string directoryPath, bool overwriteExistingFiles = false);
}
