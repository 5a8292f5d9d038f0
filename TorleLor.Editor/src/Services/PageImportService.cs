/*
 * Reads a ".pageexport" zip back into an EditorPageExport. It extracts the archive to a fresh
 * temporary directory and deserialises the four JSON files independently. Page information and
 * item cache are required, while missing variable or function data become empty lists. The
 * temporary directory is deleted in a finally block. UpdateCacheForImport hands an imported cache
 * to an EditorCacheIdentifierUpdater built on the shared service manager.
 */
using Newtonsoft.Json;
using SiMon_Common.Utility;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using TorleLor.Editor.Utility;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;

namespace TorleLor.Editor.Services
{
    public class PageImportService : IPageImportService
    {
        private readonly ILoggingManager _Logger;
        private readonly IPageSynchronisationServiceManager _ServiceManager;
        public PageImportService(IPageSynchronisationServiceManager serviceManager)
        {
            _Logger = serviceManager.LoggingManager;
            _ServiceManager = serviceManager;
        }

        public bool TryLoadingPageExportFile(string exportFilePath, out EditorPageExport pageExport)
        {
            pageExport = null;
            string temporaryExtractPath = "";
            try
            {
                temporaryExtractPath = FileHelper.GetTemporaryDirectory();
                // A missing or non-zip file throws here, and the exception is caught below,
                // logged, and turned into false.
                ZipFile.ExtractToDirectory(exportFilePath, temporaryExtractPath);

                // Every file is attempted even if an earlier one fails, so all missing parts are
                // logged in one pass.
                if (!TryImport(temporaryExtractPath, "info.json", out EditorPageInformation info))
                {
                    _Logger.LogWarning("Failed to load page info during import");
                }
                if (!TryImport(temporaryExtractPath, "data.json", out EditorItemCache cache))
                {
                    _Logger.LogWarning("Failed to load item cache during import");
                }
                if (!TryImport(temporaryExtractPath, "variables.json", out System.Collections.Generic.List<ExportVariableData> variableModelData))
                {
                    _Logger.LogWarning("Failed to load variable data during import");
                }
                if (!TryImport(temporaryExtractPath, "functions.json", out System.Collections.Generic.List<ExportFunctionModelData> functionModelData))
                {
                    _Logger.LogWarning("Failed to load function data during import");
                }

                // Only info and cache are mandatory; absent function or variable files still
                // produce an export with empty lists.
                if (info is null || cache is null) return false;
                pageExport = new()
                {
                    PageInformation = info,
                    ItemCache = cache,
                    VariableData = variableModelData ?? [],
                    FunctionModels = functionModelData ?? []
                };
                return true;
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, "");
                return false;
            }
            finally
            {
                // Runs on success, failure and exception alike, so extracted files do not remain.
                System.IO.Directory.Delete(temporaryExtractPath, true);
            }
        }

        public void UpdateCacheForImport(EditorItemCache itemCache)
        {
            // A new updater instance is created per call from the service manager.
            EditorCacheIdentifierUpdater updater = new(_ServiceManager);
            updater.UpdateCacheForImport(itemCache);
        }

        /// <summary>
        /// Returns false when the file is absent, when deserialising yields null (for example a
        /// file containing "null"), or on an exception, which is logged. Only a true result
        /// guarantees a non-null value.
        /// </summary>
        private bool TryImport<TResult>(string tempDirectory, string filename, [NotNullWhen(true)] out TResult result)
        {
            result = default;
            try
            {
                string infoPath = System.IO.Path.Combine(tempDirectory, filename);
                bool infoFileExists = System.IO.File.Exists(infoPath);
                if (!infoFileExists) return false;

                string content = System.IO.File.ReadAllText(infoPath);
                result = JsonConvert.DeserializeObject<TResult>(content);
                return result is not null;
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, $"Exception while trying to load '{filename}' during import");
            }
            return false;
        }
    }
}
