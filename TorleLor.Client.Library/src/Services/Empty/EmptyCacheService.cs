/*
 * Implements ICacheService with collections that start empty and update and notification methods
 * that do nothing, so data passed to any Update method is discarded and no message is ever sent.
 * The messenger from the constructor is only stored and handed back through Messenger.
 */
using SiMon_Classes;
using CommunityToolkit.Mvvm.Messaging;
using TorleLor.Editor.Interfaces.Services;
using System.Collections.ObjectModel;
using System;
using TorleLor.Editor.Models;
using System.Collections.Generic;

namespace TorleLor.Client.Library.Services.Empty;

/// <summary>
/// An empty <see cref="ICacheService"/>.
/// </summary>
public class EmptyCacheService( IMessenger messenger ) : ICacheService
{
    public ObservableCollection<clsDataKonfig> DataKonfigs { get; } = [];

    public ObservableCollection<clsMacro> Macros { get; } = [];

    public ObservableCollection<clsMacroVorlage> MacroTemplates { get; } = [];

    public ObservableCollection<EditorFunction> EditorFunctions { get; } = [];

    public ObservableCollection<clsSchemaXAML> Schemas { get; } = [];

    /// <summary>
    /// Starts at default(Guid); the null-forgiving operator has no effect on a value type, and the
    /// value changes only when a caller sets it.
    /// </summary>
    public Guid CachedSimulationID { get; set; } = default!;

    /// <summary>
    /// Starts empty, and no method in this class adds to it, so lookups here find only what callers
    /// insert themselves.
    /// </summary>
    public Dictionary<Guid, EditorModel> EditorModelsByModelId { get; } = [];

    public IMessenger Messenger { get; } = messenger;

    /// <summary>
    /// None of the four Send methods publish anything through Messenger, whatever
    /// collectionWasUpdated is.
    /// </summary>
    public void SendAvailableDataKonfigsUpdateNotification( bool collectionWasUpdated = false ) { }

    public void SendAvailableEditorFunctionsUpdateNotification( bool collectionWasUpdated = false ) { }

    public void SendAvailableMacroTemplatesUpdateNotification( bool collectionWasUpdated = false ) { }

    public void SendAvailablePagesUpdateNotification( bool collectionWasUpdated = false ) { }

    /// <summary>
    /// The argument is ignored, so DataKonfigs keeps its current contents, and sendUpdateMessage
    /// changes nothing; the three Update methods below behave the same way.
    /// </summary>
    public void UpdateAvailableDataKonfigs( ObservableCollection<clsDataKonfig> datakonfigs, bool sendUpdateMessage = true ) { }

    public void UpdateAvailableEditorFunctions( ObservableCollection<EditorFunction> editorFunctions, bool sendUpdateMessage = true ) { }

    public void UpdateAvailableMacroTemplates( ObservableCollection<clsMacroVorlage> templates, bool sendUpdateMessage = true ) { }

    public void UpdateAvailablePages( ObservableCollection<EditorPage> pages, bool sendUpdateMessage = true ) { }

}
