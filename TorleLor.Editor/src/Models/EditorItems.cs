/*
 * Holds the editor's saved workspace state as ID-keyed dictionaries of functions, IO, connections,
 * extended connection data, data configurations and annotations, plus a list of layers, serialized
 * by Newtonsoft.Json under the keys named in its attributes. Callers mark edits through
 * NotifyContentUpdated, which flags unsaved changes and then raises ContentUpdated. The ID helpers
 * walk the dictionaries to collect every GUID or generated macro name in use.
 * EditorItemAndPosition pairs a workspace item with a placement point and offers constructors for
 * a bare item, a tuple position or object-initializer use.
 */
using SiMon_Classes;
using SiMon_Common.Models;
using TorleLor.Client.Library.Models;
using TorleLor.Editor.Interfaces;
using System.ComponentModel;

namespace TorleLor.Editor.Models
{
    [Newtonsoft.Json.JsonObject]
    public class EditorItemCache : INotifyPropertyChanged, ISavable
    {
        [Newtonsoft.Json.JsonProperty("Functions")]
        public Dictionary<Guid, MacroItemData> MacroData { get; set; } = [];

        [Newtonsoft.Json.JsonProperty("IO")]
        public Dictionary<Guid, IOItemData> IOData { get; set; } = [];

        [Newtonsoft.Json.JsonProperty("Connections")]
        public Dictionary<Guid, ConnectionItemData> ConnectionData { get; set; } = [];

        /// <summary>
        /// The JSON key "ConnectionData" belongs to this dictionary, not to the ConnectionData
        /// property, which is stored under "Connections"; after a key is changed, data saved under
        /// the old key is no longer read into this property.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ConnectionData")]
        public Dictionary<Guid, ExtendedConnectionItemData> ExtendedConnectionData { get; set; } = [];

        [Newtonsoft.Json.JsonProperty("Datakonfigs")]
        public Dictionary<Guid, DataKonfigItemData> DataKonfigData { get; set; } = [];

        [Newtonsoft.Json.JsonProperty("Annotations")]
        public Dictionary<Guid, AnnotationItemData> AnnotationData { get; set; } = [];

        [Newtonsoft.Json.JsonProperty("Layers")]
        public List<EditorPageLayer> Layers { get; set; } = [];

        /// <summary>
        /// Both events start with a no-op handler, so raising them works even when nothing has
        /// subscribed.
        /// </summary>
        public event EventHandler ContentUpdated = (_, _) => { };

        public event PropertyChangedEventHandler PropertyChanged = (_,_) => { };

        public EditorItemCache()
        {
            
        }

        

        /// <summary>
        /// Excluded from JSON, so a loaded cache starts with this false; within this class only
        /// NotifyContentUpdated sets it, and nothing here clears it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool HasUnsavedChanges { get; set; }

        public void NotifyContentUpdated()
        {
            HasUnsavedChanges = true;
            ContentUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Gathers every GUID the cache refers to, including IDs that appear only as parents or
        /// connection endpoints. The HashSet drops repeats, so a connection whose InputID matches
        /// an input already taken from a function adds nothing new. An empty cache yields an empty
        /// set.
        /// </summary>
        public HashSet<Guid> GetAllUniqueIds()
        {
            HashSet<Guid> result = [];

            //Functions, inputs and outputs
            foreach (var (ID, FunctionData) in MacroData)
            {
                //Save function ID
                result.Add(ID);

                foreach (var (inputID, _) in FunctionData.Inputs)
                {
                    result.Add(inputID);
                }
                foreach (var (outputID, _) in FunctionData.Outputs)
                {
                    result.Add(outputID);
                }
            }

            //Datakonfigs, inputs and outputs
            foreach (var (ID, DataKonfigData) in DataKonfigData)
            {
                //Save datakonfig ID
                result.Add(ID);

                foreach (var (inputID, _) in DataKonfigData.Inputs)
                {
                    result.Add(inputID);
                }
                foreach (var (OutputID, _) in DataKonfigData.Outputs)
                {
                    result.Add(OutputID);
                }
            }

            //IO and parent
            foreach (var (ID, IOItem) in IOData)
            {
                result.Add(ID);
                // The parent ID is added even when no function or data configuration with that key
                // exists in this cache.
                result.Add(IOItem.ParentID);
            }

            foreach (var (ID, Connection) in ConnectionData)
            {
                result.Add(ID);
                result.Add(Connection.InputID);
                result.Add(Connection.OutputID);
            }

            foreach (var ID in ExtendedConnectionData.Keys)
            {
                result.Add(ID);
            }

            foreach (var ID in AnnotationData.Keys)
            {
                result.Add(ID);
            }

            return result;
        }

        /// <summary>
        /// Collects the MacroSName of every entry in MacroData and throws InvalidOperationException
        /// on the first repeat, so two macros both named "A" fail the whole call instead of giving
        /// a set of one.
        /// </summary>
        public HashSet<string> GetAllAutogeneratedIds()
        {
            HashSet<string> result = [];

            foreach (var (_, MacroData) in MacroData)
            {
                bool addResult = result.Add(MacroData.MacroSName);

                if (!addResult)
                {
                    throw new InvalidOperationException("MacroData contains duplicate identitier");
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Item and Position are declared again with init so that object initializers can set them and
    /// EditorItem can write through to Item.
    /// </summary>
    public record EditorItemAndPosition(IEditorWorkspaceItem Item, Point2D Position)
    {
        public IEditorWorkspaceItem Item { get; init; } = Item;

        public Point2D Position { get; init; } = Position;

        /// <summary>
        /// The item under the name the editor's paste code sets it by.
        /// </summary>
        public IEditorWorkspaceItem EditorItem { get => Item; init => Item = value; }

        /// <summary>
        /// Whether the item is to be selected once it is on the workspace.
        /// </summary>
        public bool SelectAfterAdd { get; init; }

        /// <summary>
        /// For object initialisers that set the item and position by name.
        /// </summary>
        public EditorItemAndPosition() : this(null!, new Point2D(0, 0)) { }

        /// <summary>
        /// Uses the item's own current Position as the placement point.
        /// </summary>
        public EditorItemAndPosition(IEditorWorkspaceItem item) : this(item, item.Position) { }

        /// <summary>
        /// Turns the (X, Y) tuple into a Point2D by casting, then passes it on to the primary
        /// constructor.
        /// </summary>
        public EditorItemAndPosition(IEditorWorkspaceItem item, (double X, double Y) position) : this(item, (Point2D)position) { }
    }
}
