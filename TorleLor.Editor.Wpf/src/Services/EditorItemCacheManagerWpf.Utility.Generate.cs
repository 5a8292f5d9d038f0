/*
 * Rebuilds live editor controls from the cached records, the reverse of the add methods.
 * GenerateWorkspaceItems creates macro items, data konfig items and annotations from their
 * collections and returns each one with its stored position. GenerateIOConnections needs the
 * resulting IO containers keyed by ID, because it resolves each cached connection through the
 * parent IDs of its IO records and the live elements of those containers. A macro's template is
 * looked up by model ID first, then by template name, then by a name cut from the macro name.
 * Macros whose template cannot be found become placeholder items. Other records that cannot be
 * rebuilt are skipped, some with a log entry or progress warning.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Configuration;
using SiMon_Classes;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Utility;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.IO;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Extensions;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using OneOf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;

namespace TorleLor.Editor.Services
{
    public partial class EditorItemCacheManagerWpf
    {
        #region Generation

        /// <summary>
        /// Create all editor workpace items.
        /// </summary>
        /// <param name="cache"></param>
        /// <param name="serviceManager"></param>
        /// <param name="macroEditorCacheService"></param>
        /// <param name="controlMessenger"></param>
        /// <param name="configuration"></param>
        /// <param name="imageHandlerService"></param>
        /// <param name="logger"></param>
        /// <param name="progress"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        public List<(EditorWorkspaceItem item, Point position)> GenerateWorkspaceItems(
            clsCacheBase cache,
            IEditorItemServiceManager serviceManager,
            ICacheService macroEditorCacheService,
            IMessenger controlMessenger,
            IConfiguration configuration,
            IImageHandlerService imageHandlerService,
            ILogger? logger = null,
            IProgress<clsDateString>? progress = null,
            bool isReadOnly = false)
        {
            // Macros are built first, so they take the first places in the returned list.
            var macroItems = GenerateMacroItems(
                cache,
                serviceManager,
                controlMessenger,
                logger,
                progress,
                isReadOnly);

            // Resolving data konfig names can add new configurations to the cache service when a
            // name is unknown.
            var dataKonfigItems = GenerateDataKonfigItems(cache, controlMessenger, macroEditorCacheService);

            var annotationItems = GenerateAnnotationItems(configuration, imageHandlerService, controlMessenger, isReadOnly);

            // Example: 3 macros, 2 data konfigs and 1 annotation give 6, and the copies below fill
            // slots 0 to 2, 3 to 4 and 5, in that order.
            var totalCount = macroItems.Count + dataKonfigItems.Count + annotationItems.Count; // Compute counts once

            var returnList = new List<(EditorWorkspaceItem item, Point position)>(totalCount);

            // Set the list's size to the total count so we can copy into it using a span instead of AddRange
            CollectionsMarshal.SetCount(returnList, totalCount);

            // The span views the list's backing array, so the list must not be resized while the
            // span is in use; SetCount above made every slot writable.
            var dest = CollectionsMarshal.AsSpan(returnList);

            var index = 0;

            // Copy each source directly into the destination span.
            var macroSrc = CollectionsMarshal.AsSpan(macroItems);
            macroSrc.CopyTo(dest.Slice(index, macroSrc.Length));
            index += macroSrc.Length;

            var dataKonfigSrc = CollectionsMarshal.AsSpan(dataKonfigItems);
            dataKonfigSrc.CopyTo(dest.Slice(index, dataKonfigSrc.Length));
            index += dataKonfigSrc.Length;

            var annotationSrc = CollectionsMarshal.AsSpan(annotationItems);
            annotationSrc.CopyTo(dest.Slice(index, annotationSrc.Length));
            // After the last copy, index equals totalCount, so every slot has been written and
            // none keeps a default value.
            index += annotationSrc.Length;

            return returnList;
        }

        /// <summary>
        /// Generate all IOConnection objects that can be inferred from the save data
        /// </summary>
        /// <param name="connectableItems"></param>
        /// <param name="logger"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public List<IOConnection> GenerateIOConnections(Dictionary<Guid, IIOElementContainer> connectableItems, ILogger? logger = null, IProgress<clsDateString>? progress = null)
        {
            var returnList = new List<IOConnection>();

            // Each cached connection is handled on its own. A failure skips only that connection,
            // and its record stays in ConnectionData.
            foreach (var connectionGroup in ConnectionData)
            {
                var iD = connectionGroup.Key;
                var itemData = connectionGroup.Value;
                // Extended data is looked up by the connection ID; when none exists, default path
                // data is created further down once the connection has been built.
                var hasExtendedData = TryGetExtendedData(iD, out var extendedData);

                var inputID = itemData.InputID;
                var outputID = itemData.OutputID;

                // The endpoints are matched by both ID and element type, so an ID that shows up on
                // the wrong side does not count.
                var inIOs = FindIOsForItem(itemData);

                var inputIoItem = inIOs.Find(x => x.ID == inputID && x.IOElementType == IOElementType.Input);
                var outputIoItem = inIOs.Find(x => x.ID == outputID && x.IOElementType == IOElementType.Output);

                var inputParentIO = inputIoItem?.ParentID;
                var outputParentIO = outputIoItem?.ParentID;

                // A null parent ID here means no matching input record was found, because the
                // lookup result itself was null.
                if (inputParentIO == null || !inputParentIO.HasValue)
                {
                    logger?.LogError(new ArgumentException("Could not find input io parent"));
                    progress?.Report(new clsDateString("IO has not set any parent element.", priority: MessagePriority.Warning));

                    continue;
                }

                if (outputParentIO == null || !outputParentIO.HasValue)
                {
                    logger?.LogError(new ArgumentException("Could not find output io parent"));
                    progress?.Report(new clsDateString("IO has not set any parent element.", priority: MessagePriority.Warning));

                    continue;
                }

                // The parent IDs must be keys of connectableItems, the containers the caller
                // rebuilt.
                if (!connectableItems.TryGetValue(inputParentIO.Value, out var inputIOParent))
                {
                    logger?.LogError(new ArgumentException($"Could not find input io parent container with ID {inputParentIO}"));
                    progress?.Report(new clsDateString("Could not find parent for io-element. This can happen if a macro template has been renamed/removed.", priority: MessagePriority.Warning));

                    continue;
                }

                if (!connectableItems.TryGetValue(outputParentIO.Value, out var outputIOParent))
                {
                    logger?.LogError(new ArgumentException($"Could not find output io parent container with ID {outputParentIO}"));
                    progress?.Report(new clsDateString("Could not find parent for io-element. This can happen if a macro template has been renamed/removed.", priority: MessagePriority.Warning));

                    continue;
                }

                // The endpoints are taken from the live containers rather than from the cache,
                // because the connection must link the actual controls.
                var inputIO = inputIOParent.GetInputs().Find(x => x.ID == inputID);
                var outputIO = outputIOParent.GetOutputs().Find(x => x.ID == outputID);

                if (inputIO is not IOElement inputEditorElement || outputIO is not IOElement outputEditorElement)
                {
                    logger?.LogError(new ArgumentException($"Could not find actual input/output elements for input id {inputID} and output id {outputID}"));
                    progress?.Report(new clsDateString("Could not find input/output elements for connection.", priority: MessagePriority.Warning));

                    continue;
                }

                // Any stored path geometry for this connection is turned into the properties of
                // the rebuilt path.
                var properties = CreatePathPropertiesFromExtendedData(extendedData);

                var connectionResult = IOConnection.CreateConnection(inputEditorElement, outputEditorElement, properties);

                // CreateConnection returns either a connection or errors; TryPickT0 takes the
                // connection case, and any other outcome skips this record.
                if (!connectionResult.TryPickT0(out var connection, out var errors))
                {
                    logger?.LogError(new ArgumentException("Could not generate IOConnection item"));
                    progress?.Report(new clsDateString("Could not generate IOConnection item", priority: MessagePriority.Warning));

                    continue;
                }

                // The cached ID is copied onto the new connection so that GetData,
                // RemoveConnection and the extended lookup find its existing records.
                connection.ID = itemData.ID;

                returnList.Add(connection);

                // Default path data is stored only for connections that were actually created,
                // keyed through the connection whose ID was just set.
                if (!hasExtendedData)
                {
                    extendedData = CreateDefaultConnectionItemData(iD);

                    AddExtendedConnectionData(connection, extendedData);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Generate and cache all macro items
        /// </summary>
        /// <param name="controlMessenger"></param>
        /// <param name="logger"></param>
        /// <param name="progress"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        private List<(EditorWorkspaceItem item, Point position)> GenerateMacroItems(
            clsCacheBase cache,
            IEditorItemServiceManager serviceManager,
            IMessenger controlMessenger,
            ILogger? logger = null,
            IProgress<clsDateString>? progress = null,
            bool isReadOnly = false)
        {
            var returnList = new List<(EditorWorkspaceItem, Point)>();

            // Template and parser are kept per template name, so each template's parser is built
            // at most once per call. An entry is added only after an item has been created with
            // it.
            var metaValueParserCache = new Dictionary<string /* template name */, (clsMacroVorlage, clsMacroTemplateMetaDataParser)>();

            // Defaulting the logger lets the code below call it without null checks, while
            // progress stays optional.
            logger ??= new TraceLogger();

            // Both lookups come from the same cache: a dictionary by model ID and a list for name
            // searches.
            var availableTemplates = GetTemplatesForModelId(cache);
            var availableTemplateList = cache.CachedMacroVorlagen.ToList();

            foreach (var macro in MacroData)
            {
                var id = macro.Key;
                var itemData = macro.Value;

                #region Null Name values

                var templateName = itemData.MacroTemplateSName;

                // Records without a template name or macro name are skipped, with no log entry and
                // no placeholder.
                if (templateName == null)
                {
                    continue; // Not sure if this really happens
                }

                var macroName = itemData.MacroSName;

                if (macroName == null)
                {
                    continue; // Not sure if this really happens
                }
                #endregion

                #region Get the template for a macro item

                var cachedMacroTemplate = false;
                clsMacroVorlage? macroTemplate = null;
                clsMacroTemplateMetaDataParser? macroTemplateParser = null;

                // A template name seen earlier reuses the stored template and parser and skips the
                // search.
                if (metaValueParserCache.TryGetValue(templateName, out var outValue))
                {
                    macroTemplate = outValue.Item1;
                    macroTemplateParser = outValue.Item2;
                    cachedMacroTemplate = true;
                }
                else
                {
                    var hasTemplate = TryFindTemplateForItemData(itemData, availableTemplateList, availableTemplates, out macroTemplate);
                    // A parser is created only when a template was found; otherwise both stay null
                    // and the placeholder branch below is taken.
                    macroTemplateParser = hasTemplate && macroTemplate != null ? new clsMacroTemplateMetaDataParser(macroTemplate, true) : null;
                }
                #endregion 

                var inputs = FindIOsForItem(itemData);

                var inputData = inputs.Where(x => x.IOElementType == IOElementType.Input).ToList();
                var outputData = inputs.Where(x => x.IOElementType == IOElementType.Output).ToList();

                // A missing template does not drop the macro. A MissingMacroItem keeps the record
                // and its IO data at the stored position, so the macro still appears and its data
                // stays in the cache.
                if (macroTemplate == null || macroTemplateParser == null)
                {
                    logger.LogError(new Exception($"Template {templateName} for macro {macroName} is missing"));
                    progress?.Report(new clsDateString("Macro template " + templateName + " seems to be missing, maybe a dependent package was uninstalled?", priority: MessagePriority.Warning));

                    var missingMacro = new MissingMacroItem(itemData, inputData, outputData);
                    returnList.Add((missingMacro, itemData.Coordinates.ToPoint()));
                    continue;
                }

                // Each macro item gets its own new name service.
                var nameService = new EditorNameGeneratorService();
                var editorProperties = serviceManager.EditorItemProperties;

                // Templates with image data get an ImageMacroItem and all others a MacroItem; both
                // branches then do the same set-up.
                if (editorProperties.HasImageData(macroTemplate))
                {
                    var macroItem = new ImageMacroItem(macroTemplate, macroTemplateParser, serviceManager, nameService, macroName, inputData, outputData, isReadOnly)
                    {
                        ID = id,
                        Data = itemData,
                        ControlMessenger = controlMessenger,
                    };

                    // Cache references are set after construction, once ID and Data have been
                    // assigned.
                    macroItem.SetMacroItemReference(cache);
                    macroItem.SetDKReferencesForOutputs(cache);

                    // The stored display name wins; a null name keeps the one the constructor
                    // produced.
                    macroItem.DisplayName = itemData.DisplayName ?? macroItem.DisplayName;

                    if (!cachedMacroTemplate)
                    {
                        metaValueParserCache.Add(templateName, (macroTemplate, macroTemplateParser));
                    }

                    EditorWorkspaceItem item = macroItem;
                    returnList.Add((item, itemData.Coordinates.ToPoint()));
                }
                else
                {
                    var macroItem = new MacroItem(macroTemplate, macroTemplateParser, serviceManager, nameService, macroName, inputData, outputData, isReadOnly)
                    {
                        ID = id,
                        Data = itemData,
                        ControlMessenger = controlMessenger,
                    };

                    macroItem.SetMacroItemReference(cache);
                    macroItem.SetDKReferencesForOutputs(cache);

                    macroItem.DisplayName = itemData.DisplayName ?? macroItem.DisplayName;

                    if (!cachedMacroTemplate)
                    {
                        metaValueParserCache.Add(templateName, (macroTemplate, macroTemplateParser));
                    }

                    EditorWorkspaceItem item = macroItem;
                    returnList.Add((item, itemData.Coordinates.ToPoint()));
                }
            }

            return returnList;
        }

        /// <summary>
        /// Finds a macro's template in three steps and returns at the first hit. It tries the
        /// record's model ID in the model-ID dictionary, then the template name compared
        /// case-insensitively, then a template name cut from the macro name.
        /// </summary>
        private static bool TryFindTemplateForItemData(MacroItemData itemData, List<clsMacroVorlage> allTemplates, Dictionary<Guid, clsMacroVorlage> templatesWithModelId, [NotNullWhen(true)] out clsMacroVorlage? template)
        {
            template = null;

            #region Try matching id first, then name

            // An empty model ID skips the dictionary lookup entirely.
            var modelID = itemData.ModelID;
            if (modelID != Guid.Empty && templatesWithModelId.TryGetValue(modelID, out var outTemplate))
            {
                template = outTemplate;
                return true;
            }

            var macroTemplateName = itemData.MacroTemplateSName;
            if (!string.IsNullOrWhiteSpace(macroTemplateName))
            {
                // With FirstOrDefault, the first name match in list order wins.
                template = allTemplates.FirstOrDefault(x => string.Equals(x.sName, macroTemplateName, StringComparison.OrdinalIgnoreCase));

                if (template != null) return true;
            }
            #endregion

            #region Try the macro name as a fallback

            var macroName = itemData.MacroSName;

            // Without a macro name there is nothing left to parse, so the search fails.
            if (string.IsNullOrWhiteSpace(macroName)) return false;

            // Parse the macro template name (this is how it used to be parsed)
            if (macroName.Length > 10 && macroName[macroName.Length - 9] == '_')
            {
                // Example: the macro name "Pump_1a2b3c4d" has 13 characters and '_' at index 4, so
                // cutting the last 9 characters leaves "Pump", which is then matched
                // case-insensitively. A name of 10 or fewer characters skips this step.
                var modelName = macroName[..^9];

                template = allTemplates.FirstOrDefault(x => string.Equals(x.sName, modelName, StringComparison.OrdinalIgnoreCase));
            }

            return template != null;

            #endregion
        }

        /// <summary>
        /// Builds the model-ID lookup used by TryFindTemplateForItemData. Templates without a model
        /// ID are left out. When two templates share an ID, the first one stays and a differently
        /// named duplicate only produces a trace warning.
        /// </summary>
        private static Dictionary<Guid, clsMacroVorlage> GetTemplatesForModelId(clsCacheBase cache)
        {
            var resultDictionary = new Dictionary<Guid, clsMacroVorlage>();

            foreach (var item in cache.CachedMacroVorlagen)
            {
                var modelID = SimulationModelDataService.GetModelId(item);

                if (modelID == Guid.Empty) continue;

                if (!resultDictionary.TryGetValue(modelID, out var existingValue))
                {
                    resultDictionary.Add(modelID, item);
                    continue;
                }

                if (item.sName != existingValue.sName)
                {
                    Trace.TraceWarning($"Template {item.sName} has the same model-id as {existingValue.sName}");
                }
            }

            return resultDictionary;
        }

        /// <summary>
        /// Returns the data konfig with this name from the cache service, or creates one holding
        /// only the name, adds it there and announces the change. In both cases the result is also
        /// stored under the name in the cache's NewDKCacheDictionary, so the method never returns
        /// null.
        /// </summary>
        private clsDataKonfig AssureDatakonfigInCaches(ICacheService cacheService, clsCacheBase cache, string sName)
        {
            // DistinctBy keeps the first configuration per name so that ToDictionary does not fail
            // on duplicate names. The name lookup is case-sensitive.
            var dataKonfigsFromCache = cacheService.DataKonfigs.DistinctBy(x => x.sName).ToDictionary(x => x.sName);

            if (dataKonfigsFromCache.TryGetValue(sName, out var configInList))
            {
                cache.NewDKCacheDictionary[sName] = configInList;
                return configInList;
            }

            var newDK = new clsDataKonfig() { sName = sName};

            cacheService.DataKonfigs.Add(newDK);
            cacheService.SendAvailableDataKonfigsUpdateNotification(false);

            cache.NewDKCacheDictionary[sName] = newDK;

            return newDK;
        }

        /// <summary>
        /// Create data konfig editor items from cache
        /// </summary>
        /// <param name="controlMessenger"></param>
        /// <returns></returns>
        private List<(EditorWorkspaceItem, Point)> GenerateDataKonfigItems(
            clsCacheBase cache,
            IMessenger controlMessenger,
            ICacheService cacheService)
        {
            var returnList = new List<(EditorWorkspaceItem, Point)>();

            foreach (var dk in DataKonfigData)
            {
                var id = dk.Key;
                var itemData = dk.Value;

                // Records without a name are skipped silently.
                var name = itemData.DataKonfigSName;

                if (name == null)
                {
                    continue; // Not sure if this really happens
                }

                var dataKonfigFromCache = AssureDatakonfigInCaches(cacheService, cache, name);

                if (dataKonfigFromCache == null) throw new ArgumentException($"Cannot create dk item with key {id}, because there is no dk called {name}");

                // The record's configuration is replaced by the resolved object, so the item built
                // from this record uses the cached configuration.
                itemData.DataKonfig = dataKonfigFromCache;

                var inputs = FindIOsForItem(itemData);

                var inputData = inputs.Where(x => x.IOElementType == IOElementType.Input).ToList();
                var outputData = inputs.Where(x => x.IOElementType == IOElementType.Output).ToList();

                bool Continue(List<IOItemData> items) => items.Count == 1;

                // A data konfig item needs exactly one input and one output; zero or two on either
                // side fails. Example: 1 input and 0 outputs gives false.
                var areIOsValid = Continue(inputData) && Continue(outputData);

                if (areIOsValid)
                {
                    var inputIOItem = inputData[0];
                    var outputIOItem = outputData[0];

                    // Here we hardcode that it is a data-konfig item
                    var item = new DataKonfigItem(itemData, inputIOItem, controlMessenger, outputIOItem)
                    {
                        ID = id,
                        ModelId = Guid.Parse("9e514751-aa63-4911-89f3-9fedea8a56e6")
                    };

                    returnList.Add((item, itemData.Coordinates.ToPoint()));
                }
                else
                {
                    // Invalid records are only traced. The item is left out, and the remaining
                    // records are still processed.
                    Trace.TraceError($"Failed to create dk item {name}, because ios were missing (number of inputs: {inputData.Count}, outputs: {outputData.Count}");
                }
            }

            return returnList;
        }

        /// <summary>
        /// Find and create editor item for annotations like text
        /// </summary>
        /// <param name="controlMessenger"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        private List<(EditorWorkspaceItem item, Point position)> GenerateAnnotationItems(
            IConfiguration configuration,
            IImageHandlerService imageHandlerService,
            IMessenger controlMessenger,
            bool isReadOnly)
        {
            var returnList = new List<(EditorWorkspaceItem, Point)>();

            foreach (var item in AnnotationData)
            {
                var id = item.Key;
                var itemData = item.Value;

                // The IsImage flag written by the add methods selects which control is rebuilt.
                var isImg = itemData.IsImage;

                if (isImg)
                {
                    var imgItem = GetImageAnnotationItem(id, itemData, configuration, imageHandlerService, controlMessenger, isReadOnly);

                    returnList.Add((imgItem, itemData.Coordinates.ToPoint()));
                }
                else
                {
                    var txtItem = GetTextAnnotationItem(id, itemData, controlMessenger, isReadOnly);

                    returnList.Add((txtItem, itemData.Coordinates.ToPoint()));
                }
            }

            return returnList;
        }

        /// <summary>
        /// Create new <see cref="TextAnnotationItem"/> based on the read <paramref name="itemData"/>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="itemData"></param>
        /// <param name="controlMessenger"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        private TextAnnotationItem GetTextAnnotationItem(Guid id, AnnotationItemData itemData, IMessenger controlMessenger, bool isReadOnly)
        {
            // Each stored value is converted back, mirroring AddTextItem: null text becomes an
            // empty string, the enum becomes a FontWeight, and the hex strings become brushes.
            var item = new TextAnnotationItem(isReadOnly)
            {
                ID = id,
                Data = itemData,

                ContainerText = itemData.AnnotationString ?? "",
                ContainerHeight = itemData.HeightValue,
                ContainerWidth = itemData.WidthValue,

                AnnotationFontSize = itemData.FontSize,
                AnnotationFontWeight = itemData.FontWeight.ToFontWeight(),

                IdleTextBackgroundBrush = new SolidColorBrush(itemData.BackgroundColor.ToColor()),
                IdleTextForegroundBrush = new SolidColorBrush(itemData.ForegroundColor.ToColor()),

                ControlMessenger = controlMessenger,
            };

            return item;
        }

        /// <summary>
        /// Create new <see cref="ImageAnnotationItem"/> based on the read <paramref name="itemData"/>
        /// </summary>
        /// <param name="id"></param>
        /// <param name="itemData"></param>
        /// <param name="controlMessenger"></param>
        /// <param name="isReadOnly"></param>
        /// <returns></returns>
        private ImageAnnotationItem GetImageAnnotationItem(
            Guid id,
            AnnotationItemData itemData,
            IConfiguration configuration,
            IImageHandlerService imageHandlerService,
            IMessenger controlMessenger,
            bool isReadOnly)
        {
            var annotationText = itemData.AnnotationString ?? "";
            
            // The annotation string goes to the constructor and is also set as ContainerText, both
            // with the empty-string fallback.
            var item = new ImageAnnotationItem(configuration, imageHandlerService, annotationText, isReadOnly)
            {
                ID = id,
                Data = itemData,

                ContainerText = itemData.AnnotationString ?? "",
                ContainerHeight = itemData.HeightValue,
                ContainerWidth = itemData.WidthValue,

                AnnotationFontSize = itemData.FontSize,
                AnnotationFontWeight = itemData.FontWeight.ToFontWeight(),

                IdleTextBackgroundBrush = new SolidColorBrush(itemData.BackgroundColor.ToColor()),
                IdleTextForegroundBrush = new SolidColorBrush(itemData.ForegroundColor.ToColor()),

                ControlMessenger = controlMessenger,
            };

            return item;
        }
        #endregion
    }
}
