/*
 * Packs an editor page into a ".pageexport" zip archive. The archive holds four JSON files: page
 * information, the serialised item cache, the function models and the variable models.
 * ExportPageConfiguration first collects the page's function and variable items from its loaded
 * cache. It then resolves each item to a simulation model through the resource cache service and
 * builds the page information. Next it serialises everything, writes the files to a fresh
 * temporary directory and zips that directory into the target path. Any failure along the way is
 * logged, and failed serialising or file work is also posted as an editor activity message through
 * the messenger. Each failure ends the call with false.
 */
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using SiMon_Common.Utility;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using SiMon_Classes;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Editor.Services
{
    public class PageExportService : IPageExportService
    {
        /// <summary>
        /// Source of the model lookup by model id; taken from the service manager, as is the
        /// logger.
        /// </summary>
        private readonly ISimulationResourceCacheService _ResourceCacheService;
        private readonly ILoggingManager _Logger;
        private readonly IMessenger _Messenger;
        public PageExportService(IPageSynchronisationServiceManager serviceManager, IMessenger messenger)
        {
            _ResourceCacheService = serviceManager.ResourceCacheService;
            _Logger = serviceManager.LoggingManager;
            _Messenger = messenger;
        }

        #region Methods

        /// <summary>
        /// Tries to export the provided items to a ".pageexport" file.
        /// If there already is a file with the same name, then it gets skipped and not overwritten.
        /// </summary>
        /// <param name="items">The items to export to the file</param>
        /// <param name="directoryPath">The path to the directory the export-files should be exported to. Will generate export names based on <see cref="EditorPage.PageHeader" /></param>
        public async Task<bool> ExportPageConfiguration(List<EditorPage> items, string directoryPath, bool overwriteExistingFiles = false)
        {
            // Each page is attempted even after an earlier one fails, so one bad page does not
            // stop the rest. The result is true only if every page exported.
            if (items is null) return false;
            if (directoryPath is null) return false;
            bool success = true;
            foreach (EditorPage item in items)
            {
                // A blank header yields "", so that page is written as a file named just
                // ".pageexport" in the directory.
                string preferredFileName = this.GeneratePageHeaderFileNameSuggestion(item);
                bool result = await this.ExportPageConfiguration(item, directoryPath, preferredFileName, overwriteExistingFiles);
                if (!result) success = false;
            }
            return success;
        }

        /// <summary>
        /// Tries to export the provided item to a ".pageexport" file.
        /// </summary>
        /// <param name="page">The page to export as a ".pageexport" file</param>
        /// <param name="directoryPath">The path to the directory the export-file should be exported to</param>
        /// <param name="filename">The filename for the created export file</param>
        /// <param name="overwriteExistingFiles">Should an existing file be overwritten?</param>
        public async Task<bool> ExportPageConfiguration(EditorPage page, string directoryPath, string filename, bool overwriteExistingFiles = false)
        {
            if (page is null) return false;
            if (directoryPath is null) return false;
            if (filename is null) return false;

            // An existing file without the overwrite flag counts as a failure, which the list
            // overload reports as overall false.
            if (System.IO.File.Exists(System.IO.Path.Combine(directoryPath, filename + ".pageexport")) && !overwriteExistingFiles) return false;

            List<MacroItemData> functionsOnPage = CollectRequiredFunctionsForExport(page);
            List<DataKonfigItemData> variablesOnPage = CollectRequiredVariablesForExport(page);

            bool foundEveryModel = true;
            // Both lookups run even if the first fails, so warnings for functions and variables
            // are logged in one pass.
            if (!this.TryFindModelsForItemData(functionsOnPage, out var functionsAndModels)) foundEveryModel = false;
            if (!this.TryFindModelsForItemData(variablesOnPage, out var variablesAndModels)) foundEveryModel = false;

            if (!foundEveryModel)
            {
                _Logger.LogError("Did not find every simulation model to be able to export the current page");
                return false;
            }

            // Built only after every item has a model, because it lists the distinct models the
            // page requires.
            EditorPageInformation pageInformation = CreatePageInformation(page, functionsAndModels, variablesAndModels);

            if (!TryGetExportPageContent(page, out string itemCacheContent))
            {
                _Logger.LogError("Failed to generate page content for page");
                return false;
            }

            // Functions are reduced to one export entry per simulation model id. Variables are
            // reduced to one entry per DataKonfigSName, each exported together with its own model.
            var functionModels = functionsAndModels.Select(x => x.Value).DistinctBy(x => x.SimulationModelId).Select(x => x.ToExportData());
            var variableModels = variablesAndModels.DistinctBy(x => x.Key.DataKonfigSName).Select(x => x.Key.ToExportData(x.Value));

            // A new temporary directory per export keeps the four files apart from other exports,
            // and the zip contains exactly its contents.
            string tempDirectory = FileHelper.GetTemporaryDirectory();
            string infoFileTempPath = System.IO.Path.Combine(tempDirectory, "info.json");
            string dataFileTempPath = System.IO.Path.Combine(tempDirectory, "data.json");
            string functionFileTempPath = System.IO.Path.Combine(tempDirectory, "functions.json");
            string variableFileTempPath = System.IO.Path.Combine(tempDirectory, "variables.json");

            // The same path the existence checks look for, so a name like "Page.v2" keeps its dot.
            string resultFilePath = System.IO.Path.Combine(directoryPath, filename + ".pageexport");

            string infoContent;
            string variableContent;
            string functionContent;
            try
            {
                // Serialising happens before anything touches disk, so a serialisation error
                // leaves no temporary files.
                infoContent = JsonConvert.SerializeObject(pageInformation);
                variableContent = JsonConvert.SerializeObject(variableModels);
                functionContent = JsonConvert.SerializeObject(functionModels);
            }
            catch (Exception ex)
            {
                this.SendActivity(ex.Message, priority: MessagePriority.Error);
                _Logger.LogError(ex, "Error while serialising export-data");
                return false;
            }

            try
            {
                // File names here must match the names the import service reads after extraction:
                // info.json, data.json, variables.json and functions.json.
                await System.IO.File.WriteAllTextAsync(infoFileTempPath, infoContent);
                await System.IO.File.WriteAllTextAsync(dataFileTempPath, itemCacheContent);
                await System.IO.File.WriteAllTextAsync(variableFileTempPath, variableContent);
                await System.IO.File.WriteAllTextAsync(functionFileTempPath, functionContent);
            }
            catch (Exception ex)
            {
                this.SendActivity(ex.Message, priority: MessagePriority.Error);
                _Logger.LogError(ex, "Error while writing export-data");
                return false;
            }

            try
            {
                // ZipFile.CreateFromDirectory throws if the destination already exists, so an
                // allowed overwrite has to remove the old file first.
                if (System.IO.File.Exists(resultFilePath)) System.IO.File.Delete(resultFilePath);
                // includeBaseDirectory is false, so the JSON files sit at the archive root, where
                // the importer expects them after extraction.
                ZipFile.CreateFromDirectory(tempDirectory, resultFilePath, CompressionLevel.Optimal, false);
                System.IO.Directory.Delete(tempDirectory, true);
            }
            catch (Exception ex)
            {
                this.SendActivity(ex.Message, priority: MessagePriority.Error);
                _Logger.LogError(ex, "Error while creating export-file");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the same "&lt;fileName&gt;.pageexport" path that the single-page export refuses
        /// to replace without the overwrite flag.
        /// </summary>
        public bool DoesPageExportAlreadyExist(EditorPage pages, string directoryPath, string fileName)
        {
            string preferredFileName = fileName + ".pageexport";
            string expectedExportPath = System.IO.Path.Combine(directoryPath, preferredFileName);
            if (System.IO.File.Exists(expectedExportPath)) return true;
            return false;
        }

        /// <summary>
        /// Returns true as soon as any page's suggested name already exists. It builds names the
        /// same way the list export does, so true means that a list export without overwrite will
        /// fail for at least one page.
        /// </summary>
        public bool DoesPageExportAlreadyExist(List<EditorPage> pages, string directoryPath)
        {
            foreach (EditorPage item in pages)
            {
                string preferredFileName = this.GeneratePageHeaderFileNameSuggestion(item) + ".pageexport";
                string expectedExportPath = System.IO.Path.Combine(directoryPath, preferredFileName);
                if (System.IO.File.Exists(expectedExportPath)) return true;
            }
            return false;
        }
        
        private bool TryGetExportPageContent(EditorPage page, out string content)
        {
            content = "";
            var cache = page.LoadedCache;
            // A page without a loaded cache still gets a data.json, serialised from an empty
            // cache.
            if (cache is null) cache = new EditorItemCache();
            
            try
            {
                content = JsonConvert.SerializeObject(cache);
                return true;
            }
            catch (Exception ex)
            {
                this.SendActivity(ex.Message, priority: MessagePriority.Error);
                return false;
            }
        }

        /// <summary>
        /// Reports to the editor activity through the messenger; it does not log, so callers log
        /// separately.
        /// </summary>
        private void SendActivity(string text, MessagePriority priority = MessagePriority.Default)
        {
            var message = new AddMessageToEditorActivityMessage(text, priority);
            _Messenger.Send(message);
        }

        /// <summary>
        /// Builds a file name from the page header. A header without spaces keeps its case, and
        /// each invalid file-name character becomes "_", for example "a/b" gives "a_b". With
        /// spaces, words are capitalised and joined, for example "my page" gives "MyPage". Empty
        /// words from repeated spaces add nothing, so "a  b" gives "AB". A null or whitespace
        /// header gives "".
        /// </summary>
        public string GeneratePageHeaderFileNameSuggestion(EditorPage item)
        {
            var header = item.PageHeader;
            if (string.IsNullOrWhiteSpace(header)) return "";
            else if (!header.Contains(' ')) return string.Join("_", header.Split(System.IO.Path.GetInvalidFileNameChars()));
            else
            {
                var words = header.Split(' ', StringSplitOptions.TrimEntries);
                var result = string.Join("", words.Select(Capitalise));
                var toRemove = System.IO.Path.GetInvalidFileNameChars();
                foreach (var item2 in toRemove)
                {
                    result = result.Replace(item2.ToString(), "_");
                }
                return result;
            }

            static string Capitalise(string entry)
            {
                // Only the first character changes, so "pAGE" becomes "PAGE" while "page" becomes
                // "Page".
                if (entry is null) return "";
                else if (entry.Length == 0) return entry;
                else if (entry.Length == 1) return entry.ToUpper();
                else return char.ToUpper(entry[0]) + entry.Substring(1);
            }
        }

        #region Model extraction

        private static List<MacroItemData> CollectRequiredFunctionsForExport(EditorPage page)
        {
            var pageCache = page.LoadedCache;
            // Without a loaded cache the page has no functions to export, so model lookup
            // trivially succeeds.
            if (pageCache is null) return [];
            return [.. pageCache.MacroData.Select(x => x.Value)];
        }

        private static List<DataKonfigItemData> CollectRequiredVariablesForExport(EditorPage page)
        {
            var pageCache = page.LoadedCache;
            if (pageCache is null) return [];
            return [.. pageCache.DataKonfigData.Select(x => x.Value)];
        }

        private bool TryFindModelsForItemData(List<MacroItemData> dataItems, out Dictionary<MacroItemData, SimulationModelInfo> result)
        {
            result = new();
            // Stops at the first item with an empty model id or an id missing from the cached
            // models, and returns false with a partly filled result. The caller then aborts the
            // export.
            Dictionary<Guid, SimulationModelInfo> models = _ResourceCacheService.SimulationModels;
            foreach (var item in dataItems)
            {
                Guid modelId = item.ModelID;
                if (modelId == Guid.Empty)
                {
                    _Logger.LogWarning($"Found function model data without valid model-id: '{item.MacroSName}, {item.DisplayName}', skipping the item");
                    return false;
                }

                if (!models.TryGetValue(modelId, out SimulationModelInfo? model))
                {
                    _Logger.LogWarning($"Found function model data with valid model-id, but no corresponding model: '{item.MacroSName}, {item.DisplayName}', skipping the item");
                    return false;
                }
                result.Add(item, model);
            }
            return true;
        }

        private bool TryFindModelsForItemData(List<DataKonfigItemData> dataItems, out Dictionary<DataKonfigItemData, SimulationModelInfo> result)
        {
            result = new();
            // Same lookup as the function overload, for variable items; any unresolved item makes
            // the whole export fail.
            Dictionary<Guid, SimulationModelInfo> models = _ResourceCacheService.SimulationModels;
            foreach (var item in dataItems)
            {
                Guid modelId = item.ModelID;
                if (modelId == Guid.Empty)
                {
                    _Logger.LogWarning($"Found variable model data without valid model-id: '{item.DataKonfigSName}, {item.DisplayName}', skipping the item");
                    return false;
                }

                if (!models.TryGetValue(modelId, out SimulationModelInfo? model))
                {
                    _Logger.LogWarning($"Found variable model data with valid model-id, but no corresponding model: '{item.DataKonfigSName}, {item.DisplayName}', skipping the item");
                    return false;
                }
                result.Add(item, model);
            }
            return true;
        }

        private static EditorPageInformation CreatePageInformation(EditorPage item, Dictionary<MacroItemData, SimulationModelInfo> functionsOnPage, Dictionary<DataKonfigItemData, SimulationModelInfo> variablesOnPage)
        {
            // Each required-model list holds one entry per model id. A model used by both
            // functions and variables appears in both lists.
            var functionModels = functionsOnPage.Select(x => x.Value).DistinctBy(x => x.SimulationModelId).Select(x => new RequiredModel() { ModelId = x.SimulationModelId, ModelTypeName = x.TypeName });
            var variableModels = variablesOnPage.Select(x => x.Value).DistinctBy(x => x.SimulationModelId).Select(x => new RequiredModel() { ModelId = x.SimulationModelId, ModelTypeName = x.TypeName });

            // The creation date uses local time via DateTime.Now.
            EditorPageInformation pageInformation = new()
            {
                ExportCreationDate = DateTime.Now,
                Name = item.PageHeader,
                Description = item.PageDescription
            };
            pageInformation.RequiredFunctionModels.AddRange(functionModels);
            pageInformation.RequiredVariableModels.AddRange(variableModels);
            return pageInformation;
        }

        #endregion
        #endregion
    }
}
