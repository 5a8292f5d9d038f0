/*
 * Turns the editor's item graph, read from EditorItemCache (macros, datakonfigs, their IOs and the
 * connections between them), into SiMon objects: clsMacro instances with generated metadata text,
 * custom trigger macros, clsDataKonfig entries, and a list of configuration issues.
 * AnalyseCurrentConfig is the single analysis pass. It walks every macro to emit create and
 * fix-value instructions, then walks every connection to emit replacement and trigger-macro
 * instructions, builds one template parser per referenced template, and records issues along the
 * way. The Create* and GetIssues methods run that pass once, lazily, and afterwards only read the
 * shared instruction list, parser cache and issue list. Later edits are therefore seen only after
 * AnalyseCurrentConfig is called again.
 */
using OneOf;
using SiMon_Classes;
using SiMon_Common.ReturnValues;
using TorleLor.Editor.Enums;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Models;
using TorleLor.Editor.Models.Instructions;
using TorleLor.Editor.Services;
using System.Diagnostics;
using IOData = TorleLor.Editor.Models.IOItemData;

namespace TorleLor.Editor.Utility
{
    /// <summary>
    /// Works in two phases. First it reduces the editor state to a flat list of Instruction
    /// records. Then it materialises macros and datakonfigs from those records, so the connection
    /// analysis and the object creation stay independent of each other.
    /// </summary>
    public class EditorResultEvaluator : IEditorResultEvaluator
    {
        /// <summary>
        /// Placeholder that ParseIOName replaces with the owning macro's sname inside IO names.
        /// Because output DK creation and connection replacement both go through that method, they
        /// derive the same datakonfig name.
        /// </summary>
        private const string _MacroNameReplace = "$NAME$";

        /// <summary>
        /// Supplies the macro templates searched by FindMacroTemplate and is passed to the
        /// trigger-macro name generator.
        /// </summary>
        public clsCacheBase SiMonCache { get; }

        public EditorItemCacheManager ItemCacheManager { get; }
        /// <summary>
        /// Resolved through the manager on every access rather than stored, so it always reflects
        /// the manager's current cache object.
        /// </summary>
        public EditorItemCache ItemCache => ItemCacheManager.EditorItemCache;

        // Collection for created instructions and issues
        internal List<Instruction> _CollectedInstructions = [];
        /// <summary>
        /// AnalyseCurrentConfig replaces the issue list. Issues are appended during instruction
        /// collection (duplicate snames, unconnected required inputs) and during the datakonfig IO
        /// check.
        /// </summary>
        internal List<ConfigurationIssue> _CollectedIssues = [];

        // Cache
        internal Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)>? _CachedTemplatesAndParser;

        // State
        internal bool _DataHasBeenCollected = false;

        /// <summary>
        /// Does no analysis; the first Create* or GetIssues call, or an explicit
        /// AnalyseCurrentConfig, triggers it.
        /// </summary>
        public EditorResultEvaluator(clsCacheBase cache, EditorItemCacheManager manager)
        {
            SiMonCache = cache;
            ItemCacheManager = manager;
        }

        public void AnalyseCurrentConfig()
        {
            Stopwatch stopWatch = Stopwatch.StartNew();

            // Must be reset before CollectInstructions, because that call already appends
            // duplicate-sname and required-input issues; clearing afterwards would lose them.
            _CollectedIssues = [];
            _CollectedInstructions = CollectInstructions();
            // Built from the final instruction list, so it holds exactly one parser for each
            // distinct template sname referenced by a CreateMacro whose template exists in
            // SiMonCache.
            _CachedTemplatesAndParser = CreateMacroTemplateParserCache(_CollectedInstructions);
            CheckVariousIssues();

            stopWatch.Stop();

            TraceInformation($"Collected instructions in {stopWatch.ElapsedMilliseconds} ms");

            // Set only after a full pass. An exception in the pass leaves the flag false, so the
            // next Create* call retries the analysis.
            _DataHasBeenCollected = true;
        }

        /// <summary>
        /// Regular macros come first, then custom trigger macros. Both parts share the one cached
        /// analysis.
        /// </summary>
        public List<clsMacro> CreateAllMacros()
        {
            if (_DataHasBeenCollected is false) AnalyseCurrentConfig();

            List<clsMacro> macros = [];

            List<clsMacro> regularMacros = CreateRegularMacroInstances();
            List<clsMacro> customTriggerMacros = CreateCustomTriggerMacros();

            macros.AddRange(regularMacros);
            macros.AddRange(customTriggerMacros);

            return macros;
        }

        /// <summary>
        /// Builds one active clsMacro per CreateMacro instruction. Its metadata comes from the
        /// replacement map if the macro has input replacements, otherwise from the plain template
        /// parser. Macros whose template has no parser are left out.
        /// </summary>
        public List<clsMacro> CreateRegularMacroInstances()
        {
            if (_DataHasBeenCollected is false) AnalyseCurrentConfig();

            List<clsMacro> macros = [];
            List<Instruction>? instructions = _CollectedInstructions;
            Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)>? parser = _CachedTemplatesAndParser;

            // Create cache for macro metadata
            if (instructions is null || parser is null) return [];
            // ToDictionary throws if two CreateMacro instructions carry the same DataItem.
            // CollectCreateInstructions emits one CreateMacro per macro item in the cache.
            Dictionary<MacroItemData, CreateMacro> macroCache = instructions.OfType<CreateMacro>().ToDictionary(x => x.DataItem, x => x);
            // Contains only macros that have at least one ReplaceMacroMetaDataInputDK instruction
            // and whose template has a parser.
            Dictionary<MacroItemData, string> macroMetaDataCache = ApplyMacroMetaDataInputDKReplacement(instructions, parser);

            foreach ((MacroItemData macroItem, CreateMacro instruction) in macroCache)
            {
                // A false result means the macro's template was not found in SiMonCache. The macro
                // is skipped instead of being created with empty text.
                if (TryGetMacroMetaData(macroItem, instruction, macroMetaDataCache, parser, out string macroMetaData) is false)
                {
                    TraceInformation("Could not get meta data for macro item " + macroItem.DisplayName);
                    continue;
                }

                // The sname comes from the instruction, while the display name comes from the
                // editor item.
                string macroSName = instruction.MacroSName;
                clsMacro macro = new()
                {
                    sName = macroSName,
                    MacroText = macroMetaData,
                    istAktiv = 1,
                    DisplayName = macroItem.DisplayName,
                };

                macros.Add(macro);
            }

            return macros;
        }

        /// <summary>
        /// Produces one active clsMacro per trigger-macro entry. A fresh generator is created per
        /// entry, so connection IDs and DK names never carry over between macros.
        /// </summary>
        public List<clsMacro> CreateCustomTriggerMacros()
        {
            var metaData = CreateCustomTriggerMacroData();
            var macros = new List<clsMacro>();

            foreach (var entry in metaData)
            {
                string sourceDkName = entry.SourceDKName;
                string targetDkName = entry.TargetDKName;
                string macroName = entry.MacroName;
                // The connection ID becomes the macro config ID, which ties the generated code to
                // the editor connection it was derived from.
                Guid connectionID = entry.ConnectionID;

                var generator = new clsCustomTriggerMacroMetaDataGenerator();
                generator.UpdateMacroConfigID(connectionID);
                generator.SetValueSourceDataKonfig(sourceDkName, true);
                generator.SetValueTargetDataKonfig(targetDkName);

                var macro = new clsMacro
                {
                    sName = macroName,
                    istAktiv = 1
                };

                string metaDataString = "";
                // If generation fails, MacroText stays unset, but the macro is still added to the
                // result with its name and active flag.
                if (generator.TryGenerateFullMacroCode(ref metaDataString))
                {
                    macro.MacroText = metaDataString;
                }

                macros.Add(macro);
            }

            return macros;
        }

        /// <summary>
        /// Projects each CreateCustomTriggerMacro instruction to a DataKonfigTriggerMacro record.
        /// The record carries the source and target DK names, the connection ID and a generated
        /// macro sname.
        /// </summary>
        public List<DataKonfigTriggerMacro> CreateCustomTriggerMacroData()
        {
            if (_DataHasBeenCollected is false) AnalyseCurrentConfig();

            var result = new List<DataKonfigTriggerMacro>();

            var instructions = _CollectedInstructions;

            var instructionsOfType = instructions
                .OfType<CreateCustomTriggerMacro>();

            var nameGenerator = EditorMacroSNameGenerator.GetInstance(SiMonCache);

            foreach (var instruction in instructionsOfType)
            {
                string sourceDkName = instruction.ValueSourceDKName;
                string targetDkName = instruction.ValueTargetDKName;
                Guid connectionId = instruction.ConnectionID;

                // The sname depends only on the two DK names, so two connections between the same
                // pair of datakonfigs ask the generator for the same pair.
                var macroName = nameGenerator.GenerateTriggerMacroSName(sourceDkName, targetDkName);

                var data = new DataKonfigTriggerMacro(sourceDkName, targetDkName, connectionId, macroName);

                result.Add(data);
            }

            return result;
        }

        /// <summary>
        /// Creates one clsDataKonfig per CreateDataKonfig instruction, typed from the IO's DK type.
        /// No deduplication by name happens here: if two IOs resolve to the same name, two entries
        /// are returned.
        /// </summary>
        public List<clsDataKonfig> CreateDataKonfigs()
        {
            if (_DataHasBeenCollected is false) AnalyseCurrentConfig();

            List<clsDataKonfig> dataKonfigs = [];
            List<Instruction>? instructions = _CollectedInstructions;
            // Both macro inputs (non-placeholder) and macro outputs contribute these instructions.
            var instructionsOfType = instructions.OfType<CreateDataKonfig>();

            foreach (CreateDataKonfig instruction in instructionsOfType)
            {
                // Build
                string sName = instruction.DKSName;
                var dkType = instruction.DataKonfigType;
                clsDataKonfig dataKonfig = new()
                {
                    sName = sName,
                    valuetyp = dkType,
                    ID = -334867,
                };

                dataKonfigs.Add(dataKonfig);
            }

            return dataKonfigs;
        }

        public void UpdateForCompatibility()
        {
        }

        /// <summary>
        /// Returns the live list rather than a copy. A later AnalyseCurrentConfig assigns a new
        /// list, so a reference obtained earlier keeps the old issues.
        /// </summary>
        public List<ConfigurationIssue> GetIssues()
        {
            if (_DataHasBeenCollected is false) AnalyseCurrentConfig();

            return _CollectedIssues;
        }

        /// <summary>
        /// Precomputed replacement metadata wins. Otherwise the template's parser generates the
        /// default metadata with the macro item's ID as config ID. The method fails only when the
        /// template sname has no parser.
        /// </summary>
        private static bool TryGetMacroMetaData(MacroItemData macroData, CreateMacro instruction,
        Dictionary<MacroItemData, string> macrosWithReplacement,
        Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)> parserCache,
        out string macroMetaData)
        {
            var templateSName = instruction.MacroTemplateSName;
            // Entries exist only for macros with input replacements whose template had a parser,
            // so this lookup never needs a parser itself.
            var hasReplacements = macrosWithReplacement.ContainsKey(macroData);
            if (hasReplacements)
            {
                // Return replaced metadata
                macroMetaData = macrosWithReplacement[macroData];
                return true;
            }

            // Get parser from template cache
            if (parserCache.TryGetValue(templateSName, out (clsMacroVorlage, clsMacroTemplateMetaDataParser) valueTuple) is false)
            {
                TraceInformation("Could not find a parser for template sname " + templateSName);
                macroMetaData = "";
                return false;
            }

            // Create metadata string without replacements
            var parser = valueTuple.Item2;
            clsMacroMetaDataGenerator generator = new(parser);
            generator.UpdateMacroConfigID(macroData.ID);

            macroMetaData = generator.GenerateMacroMetaDataString();
            return true;
        }

        /// <summary>
        /// The result is ordered in three blocks: create and fix-value instructions per macro, then
        /// instructions from macro connections, then instructions from datakonfig-to-datakonfig
        /// connections. Within a macro, this ordering places fix-value replacements before
        /// connection-based replacements when ApplyMacroMetaDataInputDKReplacement processes them.
        /// </summary>
        private List<Instruction> CollectInstructions()
        {
            // Get all datakonfigs/macros
            List<DataKonfigItemData> dkItems = ItemCache.DataKonfigData.Select(x => x.Value).ToList();
            List<MacroItemData> macroItems = ItemCache.MacroData.Select(x => x.Value).ToList();

            // IO connections must be analysed first. Missing connections between
            // macro outputs and datakonfigs is needed, so that all datakonfigs get 
            // created
            List<Instruction> datakonfigInstructions = CollectCreateInstructions(macroItems);
            Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)> parserWithTemplateSNames = CreateMacroTemplateParserCache(datakonfigInstructions);
            // A connection whose input ID or output ID is empty ends up only in the lookup for its
            // other end. See GetConnectionsByOutputID and GetConnectionsByInputID.
            IOConnectionData connectionData = CollectIOConnectionData();

            // Analyse all io connections
            List<Instruction> macroConnectionInstructions = AnalyseMacroConnections(connectionData.MacroConnections);
            // Only connections starting at a datakonfig output produce instructions here.
            // Connections into a datakonfig are handled on the macro side or on the source
            // datakonfig.
            List<Instruction> datakonfigConnectionInstructions = AnalyseDatakonfigConnections(connectionData.DataKonfigConnections);

            // Merge into single collection
            List<Instruction> result = [];
            result.AddRange(datakonfigInstructions);
            result.AddRange(macroConnectionInstructions);
            result.AddRange(datakonfigConnectionInstructions);

            return result;
        }

        /// <summary>
        /// Groups CreateMacro instructions by template sname and creates one parser per distinct
        /// name. For example, five macros using two templates result in two parsers. Templates
        /// missing from SiMonCache get no entry, which later makes TryGetMacroMetaData skip those
        /// macros.
        /// </summary>
        private Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)> CreateMacroTemplateParserCache(List<Instruction> allInstructions)
        {
            var createInstructions = allInstructions.OfType<CreateMacro>();
            var templateCreateLookup = createInstructions.ToLookup(x => x.MacroTemplateSName);
            Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)> result = [];

            foreach (string templateSName in templateCreateLookup.Select(x => x.Key))
            {
                var macroTemplate = FindMacroTemplate(templateSName);
                if (macroTemplate is null)
                {
                    TraceInformation("Could not find macro template with sname " + templateSName);
                    continue;
                }

                if (result.TryGetValue(templateSName, out var value) is false)
                {
                    // Create parser
                    var parser = new clsMacroTemplateMetaDataParser(macroTemplate, true);
                    result.Add(templateSName, (macroTemplate, parser));
                }
            }

            return result;
        }

        private Dictionary<MacroItemData, string> ApplyMacroMetaDataInputDKReplacement(List<Instruction> allInstructions, Dictionary<string, (clsMacroVorlage, clsMacroTemplateMetaDataParser)> parserCache)
        {
            // Groups the replacement instructions by the macro item they target, so each macro's
            // metadata is generated once with all of its replacements applied.
            var instructions = allInstructions.OfType<ReplaceMacroMetaDataInputDK>();
            var instructionLookup = instructions.ToLookup(x => x.MacroItem);
            Dictionary<MacroItemData, string> result = [];

            foreach (var updateGroup in instructionLookup)
            {
                var item = updateGroup.Key;
                var itemInstructions = updateGroup.ToList();
                // Macros whose template has no parser get no entry. They then also fail
                // TryGetMacroMetaData and are left out of the created macros.
                if (parserCache.TryGetValue(item.MacroTemplateSName, out var valueTuple) is false) continue;

                var parser = valueTuple.Item2;
                string metaData = ApplyMacroMetaDataInputDKReplacement(item, parser, itemInstructions);

                result.Add(item, metaData);
            }

            return result;
        }

        /// <summary>
        /// Starts from the template parser with the item ID as config ID. It registers each
        /// instruction's replacement value under the input's IO name, together with the DK type and
        /// input type, then renders the full metadata string. Instructions are applied in list
        /// order.
        /// </summary>
        private string ApplyMacroMetaDataInputDKReplacement(MacroItemData dataItem, clsMacroTemplateMetaDataParser parser, List<ReplaceMacroMetaDataInputDK> instructions)
        {
            // Get metadata for macro template
            clsMacroMetaDataGenerator generator = new(parser);
            generator.UpdateMacroConfigID(dataItem.ID);

            foreach (ReplaceMacroMetaDataInputDK instruction in instructions)
            {
                IOData ioData = instruction.InputIO;
                string ioName = ioData.IOName;

                string replaceValue = instruction.ReplaceValue;

                clsDataKonfig.DataKonfigTyp dkType = ioData.IODKType;
                MetaValueInputType inputType = ioData.MetaValueInputType;
                generator.AddOrUpdateInputReplacement(ioName, replaceValue, dkType, inputType);
            }

            var metaDataString = generator.GenerateMacroMetaDataString();
            return metaDataString;
        }

        /// <summary>
        /// Emits, for each macro item, a CreateMacro followed by its input instructions and then
        /// its output instructions. The same pass detects macro snames used more than once.
        /// </summary>
        internal List<Instruction> CollectCreateInstructions(List<MacroItemData> dataItems)
        {
            List<Instruction> result = [];

            HashSet<string> macroSNames = [];
            foreach (MacroItemData macroData in dataItems)
            {
                // Add "Create macro" instruction
                result.Add(new CreateMacro(macroData));

                // Collect inputs/outputs and create instructions for each io
                List<Instruction> inputInstructions = CollectMacroInputDKCreateInstructions(macroData);
                List<Instruction> outputInstructions = CollectMacroOutputDKCreateInstructions(macroData);

                result.AddRange(inputInstructions);
                result.AddRange(outputInstructions);

                string macroSName = macroData.MacroSName;
                // Check issue
                if (macroSNames.Contains(macroSName))
                {
                    _CollectedIssues.Add(new(ConfigurationIssueType.SameMacroInstanceOnSamePage, "Found multiple instance of macro " + macroSName));
                }
                // Collect unique macro sname values
                else macroSNames.Add(macroSName);
            }

            return result;
        }

        /// <summary>
        /// Each output with a non-blank IO name yields a datakonfig named after the IO, with $NAME$
        /// replaced by the macro's sname.
        /// </summary>
        internal List<Instruction> CollectMacroOutputDKCreateInstructions(MacroItemData macroData)
        {
            List<Instruction> result = [];

            List<IOData> outputs = ItemCacheManager.GetOutputIOs(macroData);
            foreach (IOData output in outputs)
            {
                var ioName = output.IOName;
                if (string.IsNullOrWhiteSpace(ioName)) continue;

                var dkName = ParseIOName(macroData, ioName);

                clsDataKonfig.DataKonfigTyp type = output.IODKType;
                result.Add(new CreateDataKonfig(dkName, type, true));
            }

            return result;
        }

        /// <summary>
        /// Non-placeholder inputs with a name get a datakonfig, just as outputs do. Placeholder
        /// inputs never create a datakonfig; they are filled by metadata replacement instead.
        /// </summary>
        internal List<Instruction> CollectMacroInputDKCreateInstructions(MacroItemData macroData)
        {
            List<Instruction> result = [];

            List<IOData> inputs = ItemCacheManager.GetInputIOs(macroData);
            foreach (IOData input in inputs)
            {
                string ioName = input.IOName;
                if (string.IsNullOrWhiteSpace(ioName)) continue;

                // Is meta data replacement io
                if (input.IsPlaceholder)
                {
                    // Check if is fix value, add instruction to replace with value
                    if (input.MetaValueInputType == MetaValueInputType.FixValue)
                    {
                        var fixValue = input.FixValue;
                        result.Add(new ReplaceMacroMetaDataInputDK(macroData, input, fixValue ?? ""));
                    }

                    continue;
                }

                var dkName = ParseIOName(macroData, ioName);

                clsDataKonfig.DataKonfigTyp type = input.IODKType;
                result.Add(new CreateDataKonfig(dkName, type, true));
            }

            return result;
        }

        /// <summary>
        /// Builds both lookups once and reuses them for macros and datakonfigs, so the connection
        /// collection is scanned only twice regardless of the number of items.
        /// </summary>
        private IOConnectionData CollectIOConnectionData()
        {
            var connectionsByOutputID = GetConnectionsByOutputID();
            var connectionsByInputID = GetConnectionsByInputID();

            var macroDataCache = ItemCache.MacroData;
            var datakonfigCache = ItemCache.DataKonfigData;

            var macroConnections = GetItemConnections<MacroItemData, MacroConnections>(macroDataCache, connectionsByInputID, connectionsByOutputID);
            var datakonfigConnections = GetItemConnections<DataKonfigItemData, DataKonfigConnections>(datakonfigCache, connectionsByInputID, connectionsByOutputID);

            return new(macroConnections, datakonfigConnections);
        }

        /// <summary>
        /// For each item, collects the connections that end at one of its inputs and those that
        /// start at one of its outputs. Items with neither are omitted. TConnection is created
        /// through reflection, so it needs a public constructor taking the item and the two lists
        /// in that order; otherwise Activator throws.
        /// </summary>
        private List<TConnection> GetItemConnections<TItem, TConnection>(Dictionary<Guid, TItem> itemCollection, ILookup<Guid, ConnectionItemData> connectionsByInput, ILookup<Guid, ConnectionItemData> connectionsByOutput)
            where TItem : DataItemBase where TConnection : ItemConnections
        {
            List<TConnection> result = [];

            foreach ((Guid id, TItem item) in itemCollection)
            {
                // Find for each item, all outputs used as an input for other items
                // and all inputs used as output for other items
                List<Guid> inputIDs = item.GetInputIDs();
                var inputIOConnections = FindConnections(inputIDs, connectionsByInput);

                int inputConnectionCount = inputIOConnections.Count;

                List<Guid> outputIDs = item.GetOutputIDs();
                var outputIOConnections = FindConnections(outputIDs, connectionsByOutput);

                int outputConnectionCount = outputIOConnections.Count;

                TraceInformation($"Found {inputConnectionCount} (of {inputIDs.Count}) input and {outputConnectionCount} (of {outputIDs.Count}) output connections for item {item.ItemDescription}");

                // Runs before the zero-connection skip below, so a macro with no connections at
                // all still has its required inputs checked.
                if (item is MacroItemData macroItemData)
                {
                    // Maps every input ID to its first connection, or to null when unconnected;
                    // the null-forgiving operator lets those null values through. A connection
                    // with only its input end set still counts as connected here.
                    var inputConnections = inputIDs.ToDictionary(x => x, x => inputIOConnections.Find(y => y.InputID.Equals(x)));
                    CheckMacroRequiredInputIssues(macroItemData, inputConnections!);
                }

                if (inputConnectionCount == 0 && outputConnectionCount == 0) continue;

                var connectionsObject = Activator.CreateInstance(typeof(TConnection), [item, inputIOConnections, outputIOConnections]);
                if (connectionsObject is null) continue;

                TConnection connections = (TConnection)connectionsObject;
                result.Add(connections);
            }

            return result;
        }

        /// <summary>
        /// Reports each unconnected input that is marked required and is not a fix-value input.
        /// Unconnected inputs whose IO is missing from the cache are only traced.
        /// </summary>
        private void CheckMacroRequiredInputIssues(MacroItemData macroItemData, Dictionary<Guid, ConnectionItemData> inputConnections)
        {
            foreach (KeyValuePair<Guid, ConnectionItemData> input in inputConnections)
            {
                if (input.Value is not null) continue;

                Guid ioId = input.Key;
                if (!ItemCache.IOData.TryGetValue(ioId, out var inputData) || inputData is null)
                {
                    TraceInformation($"Could not find input with id {ioId}");
                    continue;
                }

                if (inputData.IsRequired is false) continue;
                if (inputData.MetaValueInputType == MetaValueInputType.FixValue) continue;

                var ioName = inputData.IOName;
                var macroDescription = macroItemData.ItemDescription;

                var message = $"Input '{ioName}' for editor element '{macroDescription}' is set to be required, but has no connection";
                _CollectedIssues.Add(new(ConfigurationIssueType.RequiredInputMissingConnection, message));
            }
        }

        /// <summary>
        /// Concatenates the lookup matches for all given IO IDs. An ILookup returns an empty
        /// sequence for an unknown key, so unmatched IDs simply contribute nothing.
        /// </summary>
        private List<ConnectionItemData> FindConnections(List<Guid> IOIDs, ILookup<Guid, ConnectionItemData> connectionItems)
        {
            List<ConnectionItemData> inputIOConnections = [];
            foreach (Guid IOID in IOIDs)
            {
                IEnumerable<ConnectionItemData> matches = connectionItems[IOID];
                inputIOConnections.AddRange(matches);
            }

            return inputIOConnections;
        }

        /// <summary>
        /// Keys every connection by the IO it starts from. A macro's or datakonfig's outputs are
        /// looked up here to find the connections leaving the item.
        /// </summary>
        private ILookup<Guid, ConnectionItemData> GetConnectionsByOutputID()
        {
            var connectionItems = ItemCache.ConnectionData.Values;

            // Filter valid output connections
            // Valid when it has an output ID != Empty

            ILookup<Guid, ConnectionItemData> connectionsByOutputID = connectionItems
                .Where(x => x.OutputID != default).ToLookup(x => x.OutputID, x => x);
            return connectionsByOutputID;
        }

        /// <summary>
        /// Keys every connection by the IO it ends at. It is used to find the connections entering
        /// an item's inputs.
        /// </summary>
        private ILookup<Guid, ConnectionItemData> GetConnectionsByInputID()
        {
            var connectionItems = ItemCache.ConnectionData.Values;

            // Filter valid input connections
            // Valid when it has an input ID != Empty
            ILookup<Guid, ConnectionItemData> connectionsByInputID = connectionItems
                .Where(x => x.InputID != default).ToLookup(x => x.InputID, x => x);
            return connectionsByInputID;
        }

        /// <summary>
        /// Handles both directions per macro. Incoming connections become metadata replacements and
        /// outgoing connections to datakonfigs become trigger macros.
        /// </summary>
        private List<Instruction> AnalyseMacroConnections(List<MacroConnections> connections)
        {
            List<Instruction> result = [];

            foreach (MacroConnections connectionData in connections)
            {
                MacroItemData macroItem = connectionData.MacroItem;
                List<ConnectionItemData> inputsWithConnections = connectionData.ConnectionsUsingItemInputs;
                List<ConnectionItemData> outputsWithConnections = connectionData.ConnectionsUsingItemOutputs;

                var inputInstructions = AnalyseMacroInputConnections(macroItem, inputsWithConnections);
                var outputInstructions = AnalyseMacroOutputConnections(macroItem, outputsWithConnections);

                result.AddRange(inputInstructions);
                result.AddRange(outputInstructions);
            }

            return result;
        }

        /// <summary>
        /// For each incoming connection, resolves the macro's input IO, the partner output IO and
        /// the partner item, then lets AnalyseMacroInputConnectionPartner decide what to emit. Any
        /// lookup that fails skips just that connection.
        /// </summary>
        private List<Instruction> AnalyseMacroInputConnections(MacroItemData macroItem, List<ConnectionItemData> inputsWithConnections)
        {
            List<Instruction> result = [];

            foreach (ConnectionItemData connectionData in inputsWithConnections)
            {
                // Step 0
                // Skip input ios without connections => setting dependent
                Guid inputID = connectionData.InputID;
                if (!ItemCacheManager.TryGetIOForIOID(inputID, out IOData? macroInput) || macroInput is null) continue;

                // Step 1 - find connection data
                // Connection uses current macro io as input, so the other partner is the output
                Guid outputID = connectionData.OutputID;
                if (!ItemCacheManager.TryGetIOForIOID(outputID, out IOData? connectionOutput) || connectionOutput is null) continue;

                // Step 2 - find connection partner
                if (!ItemCacheManager.TryGetParentForIO(connectionOutput, out DataItemBase? connectionPartner) || connectionPartner is null)
                {
                    TraceInformation($"Could not find connection partner for io id {outputID}");
                    continue;
                }

                // Step 3
                TraceInformation($"Input [{macroInput.IOName}] for macro [{macroItem.ItemDescription}] connected to [{connectionPartner.ItemDescription}] [{connectionOutput.IOName}]: ");
                var instruction = AnalyseMacroInputConnectionPartner(macroItem, macroInput, connectionPartner, connectionOutput);
                if (instruction != null) result.Add(instruction);
            }

            return result;
        }

        /// <summary>
        /// Redirects the macro input to the partner's datakonfig. For a macro partner that is the
        /// DK created for its output: sname "Pump1" with output IO "$NAME$_Out" gives "Pump1_Out",
        /// the same name CollectMacroOutputDKCreateInstructions emits. For a datakonfig partner it
        /// is that datakonfig's sname.
        /// </summary>
        private Instruction? AnalyseMacroInputConnectionPartner(MacroItemData macroItem, IOData macroIO,
            DataItemBase partnerItem, IOData partnerIO)
        {
            if (partnerItem is MacroItemData connectionPartnerMacro)
            {
                string connectionPartnerIOSName = partnerIO.IOName;
                if (string.IsNullOrWhiteSpace(connectionPartnerIOSName))
                {
                    TraceInformation($"Partner IO sname was invalid");
                    return null;
                }

                var ioNameWithReplacements = ParseIOName(connectionPartnerMacro, connectionPartnerIOSName);
                var instruction = new ReplaceMacroMetaDataInputDK(macroItem, macroIO, ioNameWithReplacements);

                return instruction;
            }

            if (partnerItem is DataKonfigItemData datakonfigPartner)
            {
                string? datakonfigPartnerName = datakonfigPartner.DataKonfigSName;
                // A datakonfig without an sname cannot be referenced, so no replacement is
                // produced and the input keeps its template default.
                if (datakonfigPartnerName is null) return null;

                var instruction = new ReplaceMacroMetaDataInputDK(macroItem, macroIO, datakonfigPartnerName);
                return instruction;
            }

            TraceInformation("Unexpected type");
            return null;
        }

        /// <summary>
        /// Mirrors AnalyseMacroInputConnections for outgoing connections: it resolves the macro's
        /// output IO, the partner input IO and the partner item before delegating.
        /// </summary>
        private List<Instruction> AnalyseMacroOutputConnections(MacroItemData macroItem, List<ConnectionItemData> outputsWithConnections)
        {
            List<Instruction> result = [];

            foreach (ConnectionItemData connectionData in outputsWithConnections)
            {
                if (connectionData is null) continue;

                // Step 1 - find connection data
                // Connection uses current macro io as output, so the other partner is the input
                Guid outputID = connectionData.OutputID;
                if (!ItemCacheManager.TryGetIOForIOID(outputID, out IOData? macroOutput) || macroOutput is null) continue;

                // Step 2 - find partner io
                Guid inputID = connectionData.InputID;
                if (!ItemCacheManager.TryGetIOForIOID(inputID, out IOData? partnerInput) || partnerInput is null)
                {
                    continue;
                }

                // Step 3 - find connection partner
                if (!ItemCacheManager.TryGetParentForIO(partnerInput, out DataItemBase? partnerItem) || partnerItem is null)
                {
                    TraceInformation($"Could not find connection partner for io id {inputID}");
                    continue;
                }

                // Step 4
                TraceInformation($"Output [{macroOutput.IOName}] for macro [{macroItem.ItemDescription}] connected to [{partnerItem.ItemDescription}] [{partnerInput.IOName}]: ");
                var instruction = AnalyseMacroOutputConnectionPartner(connectionData, macroItem, macroOutput, partnerItem, partnerInput);
                if (instruction != null) result.Add(instruction);
            }

            return result;
        }

        /// <summary>
        /// Macro-to-macro links return null because the same connection also appears in the target
        /// macro's input list, where it becomes a replacement. Macro-to-datakonfig links produce a
        /// trigger macro that copies from the DK created for the macro output to the connected
        /// datakonfig.
        /// </summary>
        private Instruction? AnalyseMacroOutputConnectionPartner(ConnectionItemData connectionItem, MacroItemData macroItem, IOData macroIO, DataItemBase partnerItem, IOData partnerIO)
        {
            // Skip macro -> macro connections 
            if (partnerItem is MacroItemData)
            {
                TraceInformation($"Skipping connection, nothing to do");
                return null;
            }

            // Handle output -> datakonfig
            if (partnerItem is DataKonfigItemData datakonfigPartner)
            {
                // Skip if connection ID is empty
                Guid id = connectionItem.ID;
                // The connection ID becomes the trigger macro's config ID, so an empty ID produces
                // nothing.
                if (id == Guid.Empty)
                {
                    TraceInformation($"Connection ID was invalid");
                    return null;
                }

                // Skip if macro io name is null
                var macroIOName = macroIO.IOName;
                if (string.IsNullOrWhiteSpace(macroIOName))
                {
                    TraceInformation($"Macro IO sname was invalid");
                    return null;
                }

                // Skip if dk name is null
                var dkName = datakonfigPartner.DataKonfigSName;
                if (dkName is null) return null;

                // Create instructions to create macro
                var parsedIOName = ParseIOName(macroItem, macroIOName);
                TraceInformation($"Creating custom trigger macro to match [{parsedIOName}] -> [{datakonfigPartner.DataKonfigSName}]");
                var instruction = new CreateCustomTriggerMacro(parsedIOName, dkName, id);
                return instruction;
            }

            TraceInformation("Unexpected type");
            return null;
        }

        /// <summary>
        /// Only outgoing datakonfig connections are analysed, so each datakonfig-to-datakonfig
        /// connection is handled once, on its source side.
        /// </summary>
        private List<Instruction> AnalyseDatakonfigConnections(List<DataKonfigConnections> connections)
        {
            List<Instruction> result = [];

            foreach (DataKonfigConnections data in connections)
            {
                DataKonfigItemData datakonfigItem = data.DataKonfigItem;
                List<ConnectionItemData> outputsWithConnections = data.ConnectionsUsingItemOutputs;

                // Skip all inputs -> because these could either connect to
                // macros, or the connection is between two datakonfigs
                var outputInstructions = AnalyseDatakonfigOutputConnections(datakonfigItem, outputsWithConnections);

                result.AddRange(outputInstructions);
            }

            return result;
        }

        /// <summary>
        /// For each outgoing connection, resolves the datakonfig's output IO, the partner input IO
        /// and the partner item before delegating. Any failed lookup skips the connection.
        /// </summary>
        private List<Instruction> AnalyseDatakonfigOutputConnections(DataKonfigItemData dkItem, List<ConnectionItemData> outputsWithConnections)
        {
            List<Instruction> result = [];

            foreach (ConnectionItemData connectionData in outputsWithConnections)
            {
                // Step 1 - find connection data
                // Connection uses current datakonfig io as output, so the other partner is the input
                Guid outputID = connectionData.OutputID;
                if (!ItemCacheManager.TryGetIOForIOID(outputID, out IOData? macroOutput) || macroOutput is null) continue;

                // Step 2 - find partner io
                Guid inputID = connectionData.InputID;
                if (!ItemCacheManager.TryGetIOForIOID(inputID, out IOData? partnerInput) || partnerInput is null)
                {
                    continue;
                }

                // Step 3 - find connection partner
                if (!ItemCacheManager.TryGetParentForIO(partnerInput, out DataItemBase? partnerItem) || partnerItem is null)
                {
                    TraceInformation($"Could not find connection partner for io id {inputID}");
                    continue;
                }

                // Step 4
                TraceInformation($"Output [{macroOutput.IOName}] for dk [{dkItem.ItemDescription}] connected to [{partnerItem.ItemDescription}] [{partnerInput.IOName}]: ");
                var instruction = AnalyseDatakonfigOutputConnectionPartner(connectionData, dkItem, macroOutput, partnerItem, partnerInput);
                if (instruction != null) result.Add(instruction);
            }

            return result;
        }

        /// <summary>
        /// Datakonfig-to-macro links produce nothing here because the macro's input side already
        /// turns them into a replacement. Datakonfig-to-datakonfig links produce a trigger macro
        /// from this datakonfig's sname to the partner's sname, keyed by the connection ID.
        /// </summary>
        private Instruction? AnalyseDatakonfigOutputConnectionPartner(ConnectionItemData connectionItem, DataKonfigItemData dkItem, IOData dkIO, DataItemBase partnerItem, IOData partnerIO)
        {
            // Skip datakonfig -> macro connections 
            if (partnerItem is MacroItemData)
            {
            }
            // Handle datakonfig -> datakonfig
            else if (partnerItem is DataKonfigItemData datakonfigPartner)
            {
                // Skip if connection ID is empty
                Guid id = connectionItem.ID;
                if (id == default) return null;

                // Skip if inputs/outputs names are null
                var ioName1 = dkItem.DataKonfigSName;
                if (ioName1 is null) return null;
                var ioName2 = datakonfigPartner.DataKonfigSName;
                if (ioName2 is null) return null;

                TraceInformation($"Creating custom trigger macro to match [{ioName1}] -> [{ioName2}]");
                var instruction = new CreateCustomTriggerMacro(ioName1, ioName2, id);
                return instruction;
            }
            else TraceInformation("Unexpected type");

            return null;
        }

        private void CheckVariousIssues()
        {
            // IO should exactly have one input and one output

            CheckDatakonfigIOs();
        }

        /// <summary>
        /// Adds one DataKonfigHasMissingIOs issue per datakonfig failing the structural check,
        /// carrying the check's message and the datakonfig itself. Datakonfigs that pass add
        /// nothing.
        /// </summary>
        private void CheckDatakonfigIOs()
        {
            EditorItemCache cache = ItemCache;
            // Check that each datakonfig has exctly one input & one output
            Dictionary<Guid, DataKonfigItemData> dkItems = cache.DataKonfigData;
            foreach ((Guid id, DataKonfigItemData dk) in dkItems)
            {
                DatakonfigIOCheckResult result = CheckDatakonfigIOs(dk);
                result.Switch((OneOf.Types.Success _) =>
                {
                }, error =>
                {
                    _CollectedIssues.Add(new(ConfigurationIssueType.DataKonfigHasMissingIOs, error.Value.Message, dk));
                });
            }
        }

        #region DatakonfigIOCheckResult methods

        /// <summary>
        /// Carries the message prefix shared by all check errors for one datakonfig.
        /// </summary>
        private struct DatakonfigCheckContext
        {
            public string dkname;
        }

        /// <summary>
        /// Prefixes the description with the datakonfig label. For example, a datakonfig "Temp"
        /// with two inputs gives "Variable 'Temp': has unexpected input-count: 2 (exp: 1)".
        /// </summary>
        private static OneOf.Types.Error<ErrorData> CreateCheckError(string description, ref DatakonfigCheckContext context) => ErrorExtensions.AsError(context.dkname + ": " + description);

        #endregion

        /// <summary>
        /// Checks in a fixed order and returns at the first failure, so only one problem is
        /// reported per datakonfig. The order is: exactly one input and one output, non-empty IDs,
        /// both IOs present in the IO cache, non-empty parent IDs, and both parents equal to the
        /// datakonfig's own ID.
        /// </summary>
        private DatakonfigIOCheckResult CheckDatakonfigIOs(DataKonfigItemData dk)
        {
            DatakonfigCheckContext context = new();
            var dkId = dk.ID;
            var iosCache = ItemCache.IOData;

            context.dkname = $"Variable '{dk.DataKonfigSName}'";

            var inputs = dk.Inputs;
            var outputs = dk.Outputs;

            // Tests
            if (dk.Inputs.Count != 1) return CreateCheckError($"has unexpected input-count: {dk.Inputs.Count} (exp: 1)", ref context);
            if (dk.Outputs.Count != 1) return CreateCheckError($"has unexpected output-count: {dk.Outputs.Count} (exp: 1)", ref context);

            // Safe to take First only because the count checks above guarantee exactly one entry
            // in each collection.
            Guid inputId = inputs.First().Key;
            Guid outputId = outputs.First().Key;

            if (inputId == Guid.Empty) return CreateCheckError("input id was empty", ref context);
            if (outputId == Guid.Empty) return CreateCheckError("output id was empty", ref context);

            if (!iosCache.TryGetValue(inputId, out var input)) return CreateCheckError($"input has no entry in io collection. key = {inputId}", ref context);
            if (!iosCache.TryGetValue(outputId, out var output)) return CreateCheckError($"output has no entry in io collection. key = {outputId}", ref context);

            Guid inputParentid = input.ParentID;
            Guid outputParentId = output.ParentID;

            if (inputParentid == Guid.Empty) return CreateCheckError("input.parent id was empty", ref context);
            if (outputParentId == Guid.Empty) return CreateCheckError("output.parent id was empty", ref context);

            if (inputParentid != dkId) return CreateCheckError($"Expected parent id of input to be dk ({dkId}), but was: {inputParentid}", ref context);
            if (outputParentId != dkId) return CreateCheckError($"Expected parent id of output to be dk ({dkId}), but was: {outputParentId}", ref context);

            return new OneOf.Types.Success();
        }

        /// <summary>
        /// Replaces every occurrence of $NAME$ with the macro's sname: "$NAME$_Level" on macro
        /// "Tank2" becomes "Tank2_Level". Names without the placeholder, and blank names, are
        /// returned unchanged.
        /// </summary>
        private string ParseIOName(MacroItemData macro, string ioName)
        {
            if (string.IsNullOrWhiteSpace(ioName)) return ioName;

            // Check for macro name cases
            if (ioName.Contains(_MacroNameReplace, StringComparison.CurrentCulture))
            {
                // Replace with macro sname
                ioName = ioName.Replace(_MacroNameReplace, macro.MacroSName);
            }

            return ioName;
        }

        private clsMacroVorlage? FindMacroTemplate(MacroItemData macroItem)
        {
            string macroTemplateSName = macroItem.MacroTemplateSName;
            var template = SiMonCache.CachedMacroVorlagen.FirstOrDefault(x => string.Equals(x.sName, macroTemplateSName));

            return template;
        }

        /// <summary>
        /// Returns the first cached template whose sname matches exactly, using ordinal,
        /// case-sensitive comparison, or null when none matches.
        /// </summary>
        private clsMacroVorlage? FindMacroTemplate(string macroTemplateSName)
        {
            var template = SiMonCache.CachedMacroVorlagen.FirstOrDefault(x => string.Equals(x.sName, macroTemplateSName));

            return template;
        }

        /// <summary>
        /// The body is empty, so all trace messages built throughout the class produce no output.
        /// </summary>
        private static void TraceInformation(string message, params object[] args)
        {
        }
    }
}
