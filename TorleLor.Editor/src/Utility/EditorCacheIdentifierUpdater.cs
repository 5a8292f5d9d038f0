/*
 * Re-keys an imported EditorItemCache so that datakonfig items, macros, their IOs and connections
 * each get a fresh Guid, then regenerates macro snames and rewires IO parent objects.
 * UpdateCacheForImport runs the passes in a fixed order. The datakonfig and macro passes renew
 * their IO guids and record old-to-new IO pairs in _OldAndNewIOGuids. The connection pass then
 * reads that map to remap each connection's InputID and OutputID. Parent references are set last,
 * once IO ParentIDs and the parent dictionary keys both hold the new ids.
 */
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;
using System.Diagnostics;


namespace TorleLor.Editor.Utility
{

    /// <summary>
    /// Updates guids of all kinds, sname, and parent references
    /// </summary>
    public class EditorCacheIdentifierUpdater
    {
        private readonly ICacheService                          _CacheService;
        private readonly IEditorMacroSNameGenerator             _NameGenerator;
        private readonly TorleLor.Contracts.ILoggingManager _Logger;

        /// <summary>
        /// Old IO guid to new IO guid, filled by UpdateIOGuids and read by UpdateConnectionGuids;
        /// entries are only ever added, so Add throws if the same old IO id is recorded twice
        /// during the instance's lifetime.
        /// </summary>
        private readonly Dictionary<Guid, Guid> _OldAndNewIOGuids = [];


        /// <summary>
        /// All three dependencies are taken from the service manager once and kept for the
        /// instance's lifetime.
        /// </summary>
        public EditorCacheIdentifierUpdater(IPageSynchronisationServiceManager serviceManager)
        {
            _CacheService       =   serviceManager.CacheService;
            _NameGenerator      =   serviceManager.NameGenerator;
            _Logger             =   serviceManager.LoggingManager;
        }


        /// <summary>
        /// Updates the guids, sname, and parent references of items from the cache
        /// </summary>
        public void UpdateCacheForImport(EditorItemCache itemCache)
        {
            //Update editor datakonfig item ids

            UpdateVariableGuids(itemCache);

            // The two item passes can run in either order, but both must finish before connections
            // are remapped.
            UpdateFunctionGuids(itemCache);

            // Runs only after every IO mapping has been recorded, otherwise connection endpoints
            // would not be found in the map.
            UpdateConnectionGuids(itemCache);

            // Uses each macro's ModelID, which the guid passes leave untouched.
            UpdateMacroSNames(itemCache);

            // Must come last, because it looks up IO ParentIDs against the new dictionary keys.
            SetParentReferences(itemCache);
        }

        

        static Guid GetNewGuid() =>  Guid.NewGuid();


        /// <param name="itemCache">the cache of changes used to store the changes in</param>
        void UpdateVariableGuids(EditorItemCache itemCache)
        {
            // A snapshot copy is enumerated because the loop removes and adds keys on the live
            // dictionary, which would throw during enumeration.
            Dictionary<Guid, DataKonfigItemData> dataKonfigs = itemCache.DataKonfigData.ToDictionary(
                x => x.Key, x => x.Value);

            foreach(var (oldId, dkItem) in dataKonfigs)
            {
                Guid newId = GetNewGuid();

                // The same item object is kept and only its ID and key change, so other holders of
                // the object stay valid.
                dkItem.ID  = newId;

                //Update cache
                itemCache.DataKonfigData.Remove(oldId);
                itemCache.DataKonfigData.Add(newId, dkItem);


                // The item's IOs are re-keyed with the new item id as their ParentID.
                UpdateIOGuids(itemCache, dkItem, newParentID: newId);
            }
        }


        void UpdateFunctionGuids(EditorItemCache itemCache)
        {
            // Snapshot for the same reason as in UpdateVariableGuids.
            Dictionary<Guid, MacroItemData> macroItems = itemCache.MacroData.ToDictionary(
                x => x.Key, x => x.Value);

            foreach(var (oldId, macroItem) in macroItems)
            {
                Guid newId = GetNewGuid();

                macroItem.ID = newId;

                //Update cache
                itemCache.MacroData.Remove(oldId);
                itemCache.MacroData.Add(newId, macroItem);

                //Update children
                UpdateIOGuids(itemCache, macroItem, newParentID: newId);
            }
        }


        void UpdateConnectionGuids(EditorItemCache itemCache)
        {
            Dictionary<Guid, ConnectionItemData> connectionItems = itemCache.ConnectionData.ToDictionary(
                x=> x.Key, x=>x.Value );

            foreach(var (oldId, connectionItem) in connectionItems)
            {
                // A new id is drawn even for connections skipped below.
                Guid newId = GetNewGuid();

                //Set new identifier
                connectionItem.ID = newId;

                //Update references for inputID
                Guid inputIdRaw = connectionItem.InputID;

                // A skipped connection already carries newId in its ID but stays in the cache
                // under oldId, and its extended data keeps the old key.
                if( inputIdRaw == Guid.Empty)
                {
                    Trace.TraceInformation($"Connection with id {oldId} is missing its input id");
                    continue;
                }
                // If the old id is not in the map, TryGetValue leaves newInputID as Guid.Empty, so
                // InputID becomes Guid.Empty.
                _OldAndNewIOGuids.TryGetValue(inputIdRaw, out Guid newInputID);

                connectionItem.InputID = newInputID;


                //Update references for outputID
                Guid outputIdRaw = connectionItem.OutputID;

                // When only the output is missing, InputID has already been rewritten before this
                // continue, while the entry keeps its old key.
                if( outputIdRaw == Guid.Empty)
                {
                    Trace.TraceInformation($"Connection with id {oldId} is missing its output id");
                    continue;
                }
                _OldAndNewIOGuids.TryGetValue(outputIdRaw, out Guid newOutputID);

                connectionItem.OutputID = newOutputID;


                //Update cache
                itemCache.ConnectionData.Remove(oldId);
                // The same connection object is moved from its old key to its new key.
                itemCache.ConnectionData.Add(newId, connectionItem);

                //also these, since they have the connection ids too as a key
                if(itemCache.ExtendedConnectionData.TryGetValue(oldId, out var extendedConnectionItem))
                {
                    // The extended entry shares the connection's key, so it gets the same new id
                    // and is re-keyed with it.
                    extendedConnectionItem.ID = newId;

                    itemCache.ExtendedConnectionData.Remove(oldId);
                    itemCache.ExtendedConnectionData.Add(newId, extendedConnectionItem);
                }
            }
        }


        /// <summary>
        /// Generates new sname for macros that are editor macros, using <see cref="EditorMacroSNameGenerator"/>
        /// </summary>
        void UpdateMacroSNames(EditorItemCache itemCache)
        {
            IEditorMacroSNameGenerator nameGenerator = _NameGenerator;
            ICacheService cacheService   = _CacheService;

            // Editor models are looked up by model id to reach the template the sname is built
            // from.
            Dictionary<Guid, EditorModel> editorModels = cacheService.EditorModelsByModelId;


            // Only properties of the values change here, not keys, so iterating the live
            // dictionary is allowed.
            foreach(var (id, macroData) in itemCache.MacroData)
            {
                
                Guid modelID = macroData.ModelID;
                // Without a matching editor model, the macro keeps its previous sname.
                if (!editorModels.TryGetValue(modelID, out EditorModel? model))
                {
                    _Logger.LogDebug($"Could not update sname for function {macroData.MacroSName}, because its editor function template {macroData.MacroTemplateSName} does not exist.");
                    continue;
                }

                var macroTemplate   = model.Template;
                // Each call asks the generator for a fresh sname for this template, so two macros
                // sharing a template receive different names.
                string newMacroSName = nameGenerator.GenerateEditorMacroSName(macroTemplate);

                //update itemData
                macroData.MacroSName = newMacroSName;
            }
        }


        /// <summary>
        /// This overload and the next do the same work for the two item types, which have no shared
        /// type here.
        /// </summary>
        void UpdateIOGuids(EditorItemCache itemCache, DataKonfigItemData? itemData, Guid newParentID)
        {
            if(itemData is null)    return;

            Dictionary<Guid, string>    inputs  = itemData.Inputs;
            Dictionary<Guid, string>    outputs = itemData.Outputs;

            var newInputs   =   UpdateIOGuids(itemCache, inputs,    newParentID);
            var newOutputs  =   UpdateIOGuids(itemCache, outputs,   newParentID);

            // The item's IO dictionaries are replaced with ones keyed by the new IO ids; the names
            // are carried over unchanged.
            itemData.Inputs     = newInputs;
            itemData.Outputs    = newOutputs;
        }


        void UpdateIOGuids(EditorItemCache itemCache, MacroItemData? itemData, Guid newParentID)
        {
            if(itemData is null)    return;

            Dictionary<Guid, string>    inputs  = itemData.Inputs;
            Dictionary<Guid, string>    outputs = itemData.Outputs;

            var newInputs   =   UpdateIOGuids(itemCache, inputs,    newParentID);
            var newOutputs  =   UpdateIOGuids(itemCache, outputs,   newParentID);


            itemData.Inputs     = newInputs;
            itemData.Outputs    = newOutputs;
        }


        Dictionary<Guid, string> UpdateIOGuids(EditorItemCache itemCache, Dictionary<Guid, string> ios, Guid newParentID)
        {
            // A new dictionary is built because the passed-in one is being enumerated and must not
            // be modified.
            Dictionary<Guid, string> updated = [];

            foreach(var (oldId, name) in ios)
            {
                Guid newId  = GetNewGuid();

                updated.Add(newId, name);

                // Throws KeyNotFoundException if an item lists an IO id that is absent from
                // IOData.
                IOItemData newIo = itemCache.IOData[oldId];

                newIo.ID = newId;
                // ParentID is what SetParentReferences later resolves into a parent object.
                newIo.ParentID = newParentID;

                //Update cache
                itemCache.IOData.Remove(oldId);
                itemCache.IOData.Add(newId, newIo);

                //Save new id for updating existing connections later
                _OldAndNewIOGuids.Add(oldId, newId);
            }

            // Example: inputs {A: "x"} come back as {N: "x"}, IOData is re-keyed from A to N, and
            // the map records A→N.
            return updated;
        }


        /// <summary>
        /// Sets the parent references of <see cref="IOItemData"/> based on their <see cref="IOItemData.ParentID"/> with the parent data.
        /// </summary>
        static void SetParentReferences(EditorItemCache itemCache)
        {
            // Only parent objects are assigned here; no keys or ids change in this pass.
            Dictionary<Guid, IOItemData>            ioData   = itemCache.IOData;
            Dictionary<Guid, MacroItemData>         macros   = itemCache.MacroData;
            Dictionary<Guid, DataKonfigItemData>    dataKonfs= itemCache.DataKonfigData;

            foreach(var (itemKey, ioItemData) in ioData)
            {
                Guid parentId   =   ioItemData.ParentID;
                // IOs with an empty ParentID are logged and keep their current Parent.
                if(parentId == Guid.Empty)
                {
                    Trace.TraceError($"Found io with invalid parent id: {itemKey}");
                    continue;
                }

                //Test if it is a macro
                if(macros.TryGetValue(parentId, out MacroItemData? macroItemData))
                {
                    // Macros are checked first, so a guid found in both dictionaries resolves to
                    // the macro.
                    ioItemData.Parent = macroItemData;
                    continue;
                }

                //else test if it is a DataKonfig
                if(dataKonfs.TryGetValue(parentId, out DataKonfigItemData? dataKonfItemData))
                {
                    ioItemData.Parent = dataKonfItemData;
                    continue;
                }

                // When no parent is found, the error is logged and Parent is left as it was.
                Trace.TraceError($"Found io without parent: {itemKey}, parent id: {parentId}");
            }
        }

    }
}
