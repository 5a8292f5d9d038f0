/*
 * Bundles the export service, the import service and their shared service manager as read-only
 * properties, so callers reach page export and import through one object. All three are fixed when
 * the object is constructed.
 */
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;

namespace TorleLor.Editor.Services
{
    public class PageSynchronisationService : IPageSynchronisationService
    {
        public PageSynchronisationService(IPageExportService export, IPageImportService import, IPageSynchronisationServiceManager serviceManager)
        {
            Export = export;
            Import = import;
            ServiceManager = serviceManager;
        }

        #region Properties
        public IPageExportService Export { get; }
        public IPageImportService Import { get; }
        public IPageSynchronisationServiceManager ServiceManager { get; }
        #endregion
    }
}
