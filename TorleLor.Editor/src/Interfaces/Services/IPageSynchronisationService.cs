namespace TorleLor.Editor.Interfaces.Services;
/// <summary>
/// Exposes functions that allow to import and export operational configurations of a page
/// </summary>
public interface IPageSynchronisationService
{
    /// <summary>
    /// Groups export and import behind one entry point so both share the same dependencies.
    /// </summary>
    IPageExportService Export { get; }
    IPageImportService Import { get; }
    IPageSynchronisationServiceManager ServiceManager { get; }
}
