/*
 * Holds the editor's shared in-memory collections of pages, functions, macro templates, macros,
 * data configurations, schemas and models keyed by ID, plus the ID of a cached simulation. Each
 * Update method swaps the whole collection reference rather than changing its contents. By default
 * it then sends a matching update message through the messenger with CollectionWasUpdated set to
 * true. Receivers need to re-read the property after the message, because any reference taken
 * earlier still points to the old collection.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Models;

namespace TorleLor.Editor.Services;

public class EditorCacheService : ICacheService
{
    public ObservableCollection<EditorPage> Pages { get; private set; } = new();
    public ObservableCollection<EditorFunction> EditorFunctions { get; private set; } = new();
    public ObservableCollection<clsMacroVorlage> MacroTemplates { get; private set; } = new();
    public ObservableCollection<clsMacro> Macros { get; private set; } = new();
    public ObservableCollection<clsDataKonfig> DataKonfigs { get; private set; } = new();
    public ObservableCollection<clsSchemaXAML> Schemas { get; private set; } = new();
    public Dictionary<Guid, EditorModel> EditorModelsByModelId { get; } = new();
    
    public EditorCacheService(IMessenger messenger)
    {
        Messenger = messenger;
    }

    public IMessenger Messenger { get; }
    public Guid CachedSimulationID { get; set; }

    /// <summary>
    /// Passing false for sendUpdateMessage swaps the collection silently; a notification can still
    /// be sent later through the matching Send method.
    /// </summary>
    public void UpdateAvailablePages(ObservableCollection<EditorPage> pages, bool sendUpdateMessage = true)
    {
        Pages = pages;
        
        if (sendUpdateMessage)
            SendAvailablePagesUpdateNotification(true);
    }

    public void UpdateAvailableMacroTemplates(ObservableCollection<clsMacroVorlage> templates, bool sendUpdateMessage = true)
    {
        MacroTemplates = templates;
        
        if (sendUpdateMessage)
            SendAvailableMacroTemplatesUpdateNotification(true);
    }

    public void UpdateAvailableEditorFunctions(ObservableCollection<EditorFunction> editorFunctions, bool sendUpdateMessage = true)
    {
        EditorFunctions = editorFunctions;
        
        if (sendUpdateMessage)
            SendAvailableEditorFunctionsUpdateNotification(true);
    }

    public void UpdateAvailableDataKonfigs(ObservableCollection<clsDataKonfig> datakonfigs, bool sendUpdateMessage = true)
    {
        DataKonfigs = datakonfigs;
        
        if (sendUpdateMessage)
            SendAvailableDataKonfigsUpdateNotification(true);
    }

    /// <summary>
    /// Called directly, the message carries false by default; the Update methods pass true after
    /// replacing a collection.
    /// </summary>
    public void SendAvailablePagesUpdateNotification(bool collectionWasUpdated = false)
        => Messenger.Send(new AvailablePagesUpdatedMessage(collectionWasUpdated));

    public void SendAvailableMacroTemplatesUpdateNotification(bool collectionWasUpdated = false)
        => Messenger.Send(new AvailableMacroTemplatesUpdatedMessage(collectionWasUpdated));

    public void SendAvailableEditorFunctionsUpdateNotification(bool collectionWasUpdated = false)
        => Messenger.Send(new AvailableEditorFunctionsUpdatedMessage(collectionWasUpdated));

    public void SendAvailableDataKonfigsUpdateNotification(bool collectionWasUpdated = false)
        => Messenger.Send(new AvailableDataKonfigsUpdatedMessage(collectionWasUpdated));
}

/// <summary>
/// Sent for page updates; CollectionWasUpdated is true when Pages was replaced through
/// UpdateAvailablePages.
/// </summary>
public record AvailablePagesUpdatedMessage(bool CollectionWasUpdated = false);
