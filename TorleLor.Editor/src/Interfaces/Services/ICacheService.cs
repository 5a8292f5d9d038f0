/*
 * Holds observable collections of datakonfigs, macros, macro templates, editor functions and
 * schemas, an editor model lookup keyed by model id, and a messenger. Each Update method takes a
 * new collection, with sendUpdateMessage defaulting to true. Each Send method sends a notification
 * on its own, with collectionWasUpdated defaulting to false.
 */
using System.Collections.ObjectModel;
using SiMon_Classes;
using TorleLor.Editor.Models;
using CommunityToolkit.Mvvm.Messaging;

namespace TorleLor.Editor.Interfaces.Services;

public interface ICacheService
{
    Guid CachedSimulationID { get; set; }
    IMessenger Messenger { get; }
    ObservableCollection<clsDataKonfig> DataKonfigs { get; }
    ObservableCollection<clsMacro> Macros { get; }
    
    ObservableCollection<clsMacroVorlage> MacroTemplates { get; }
    
    ObservableCollection<EditorFunction> EditorFunctions { get; }
    
    ObservableCollection<clsSchemaXAML> Schemas { get; }
    /// <summary>
    /// This is a plain Dictionary, so its indexer throws KeyNotFoundException for an unknown id;
    /// use TryGetValue when an id may be missing.
    /// </summary>
    Dictionary<Guid, EditorModel> EditorModelsByModelId { get; }
    void SendAvailableDataKonfigsUpdateNotification(bool collectionWasUpdated = false);
    void SendAvailableMacroTemplatesUpdateNotification(bool collectionWasUpdated = false);
    void SendAvailableEditorFunctionsUpdateNotification(bool collectionWasUpdated = false);
    void SendAvailablePagesUpdateNotification(bool collectionWasUpdated = false);
    void UpdateAvailableDataKonfigs(ObservableCollection<clsDataKonfig> datakonfigs, bool sendUpdateMessage = true);
    void UpdateAvailableMacroTemplates(ObservableCollection<clsMacroVorlage> templates,
        bool sendUpdateMessage = true);
    void UpdateAvailableEditorFunctions(ObservableCollection<EditorFunction> editorFunctions,
        bool sendUpdateMessage = true);
    void UpdateAvailablePages(ObservableCollection<EditorPage> pages, bool sendUpdateMessage = true);
}
