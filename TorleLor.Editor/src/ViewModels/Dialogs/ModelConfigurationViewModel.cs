/*
 * Backs a dialog that edits one macro item's model settings. OnNavigation takes an open message,
 * copies the item's name, priority and issue state into bindable properties, and listens for
 * changes on the item's data. It then looks up the stored configuration in user storage by model
 * name, and builds template configurations from the simulation resource cache. Edits to
 * DisplayName and ExecutionPriority are tracked by name until a command writes them through the
 * cache manager and broadcasts a save message. The commands do nothing until OnNavigation has set
 * CurrentItem, and CleanUp clears it again.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces;
using SiMon_Common.ViewModels;
using TorleLor.Client.Library.Models;
using TorleLor.Client.Library.Services;
using TorleLor.Editor.Interfaces;
using TorleLor.Editor.Interfaces.Services;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace TorleLor.Editor.ViewModels.Dialogs;

public partial class ModelConfigurationViewModel : BaseViewModel, IDialogViewModel
{
    #region Members

    /// <summary>
    /// Supplies the user state storage, the simulation resource cache and the configuration builder
    /// used by the lookup methods.
    /// </summary>
    protected readonly IEditorItemServiceManager _ServiceManager;
    protected readonly IMessenger _Messenger;
    protected readonly List<ConfigurationParameter> _ConfigurationParameters = new();
    /// <summary>
    /// Names of edited but unwritten properties, filled by SetUnsaved with nameof(DisplayName) or
    /// nameof(ExecutionPriority); as a set, repeated edits of one property leave a single entry.
    /// </summary>
    protected readonly HashSet<string> _UnsavedProperties = new();

    #endregion

    #region Observable properties

    [ObservableProperty]
    private bool _HasUnsavedChanges;

    [ObservableProperty]
    private bool _HasIssues;

    [ObservableProperty]
    private string _IssueText = string.Empty;

    /// <summary>
    /// True only when at least one template for the current model was built into a configuration.
    /// </summary>
    [ObservableProperty]
    private bool _HasStorableConfigurations;

    /// <summary>
    /// True when a stored configuration matching the model name was found; also reset to false when
    /// the model has no storable configuration.
    /// </summary>
    [ObservableProperty]
    private bool _HasConfigurations;

    [ObservableProperty]
    private ObservableCollection<ModelConfiguration> _AvailableConfigurations = new();

    [ObservableProperty]
    private ModelConfiguration? _SelectedConfiguration;

    [ObservableProperty]
    private string _MacroTemplateSName = string.Empty;

    [ObservableProperty]
    private string _MacroSName = string.Empty;

    [ObservableProperty]
    private string _DisplayName = string.Empty;

    [ObservableProperty]
    private int _ExecutionPriority = Shared.Constants.DefaultConstants.Simulation.ExecutionPriority;

    [ObservableProperty]
    private EditorItemCacheManager? _ItemCacheManager;

    [ObservableProperty]
    private IMacroEditorItem? _CurrentItem;

    [ObservableProperty]
    private MacroItemData? _CurrentItemData;

    /// <summary>
    /// Configuration found in user storage for this model; ApplyConfiguration copies a chosen
    /// template into it.
    /// </summary>
    [ObservableProperty]
    private ModelConfiguration? _CurrentConfiguration;

    [ObservableProperty]
    private Guid _ModelId;

    [ObservableProperty]
    private bool _IsActive;

    [ObservableProperty]
    private bool _CanToggleActive;

    #endregion

    #region Constructor

    /// <summary>
    /// ViewModel for model configuration dialog
    /// </summary>
    public ModelConfigurationViewModel(IEditorItemServiceManager serviceManager, IMessenger messenger) : base(messenger)
    {
        _ServiceManager = serviceManager;
        _Messenger = messenger;
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Occurs when input is cancelled.
    /// </summary>
    public event EventHandler? InputCancelled;

    #endregion

    #region State management methods

    /// <summary>
    /// The payload must be an OpenModelConfigurationMessage carrying an IMacroEditorItem whose Data
    /// is MacroItemData; anything else clears state and raises InputCancelled.
    /// </summary>
    public override void OnNavigation(object payload)
    {
        base.OnNavigation(payload);

        if (payload is not OpenModelConfigurationMessage message ||
            message.MacroEditorItem is not IMacroEditorItem item ||
            item.Data is not MacroItemData itemData)
        {
            CleanUp();
            CancelInput();
            return;
        }

        CurrentItem = item;
        CurrentItemData = itemData;
        ItemCacheManager = message.CacheManager;

        // Setting DisplayName and ExecutionPriority here raises their change handlers; the values
        // shown are the item's own, so the unsaved set is emptied again afterwards.
        ModelId = item.ModelId;
        DisplayName = item.DisplayName;
        ExecutionPriority = item.ExecutionPriority;
        _UnsavedProperties.Clear();
        HasUnsavedChanges = false;
        MacroTemplateSName = itemData.MacroTemplateSName;
        MacroSName = itemData.MacroSName;
        HasIssues = item.HasIssues;
        IssueText = item.IssueText;

        // Removed again in CleanUp; until then every change on the item data is pushed into this
        // view model.
        itemData.PropertyChanged += ItemData_PropertyChanged;

        // Order matters: SetModelConfiguration sets HasConfigurations, and
        // SetConfigurationProperties may then reset it to false when the model has no storable
        // configuration.
        SetModelConfiguration();
        SetConfigurationProperties(item);
    }

    #endregion

    #region Abstract properties

    public override string ViewModelTitle => "Model configuration";

    #endregion

    #region Abstract methods

    /// <summary>
    /// Empty by default; a derived class can override it.
    /// </summary>
    protected virtual void OnConfigurationParametersUpdated()
    { }

    #endregion

    #region Property change handlers

    /// <summary>
    /// The generated setters call these only when the value actually differs, so assigning the same
    /// value does not mark the property unsaved.
    /// </summary>
    partial void OnDisplayNameChanged(string value) => SetUnsaved(nameof(DisplayName));

    partial void OnExecutionPriorityChanged(int value) => SetUnsaved(nameof(ExecutionPriority));

    #endregion

    #region Commands

    /// <summary>
    /// A null parameter is ignored, and nothing happens when no stored configuration was found,
    /// because CurrentConfiguration is then null.
    /// </summary>
    [RelayCommand]
    private void ApplyConfiguration(ModelConfiguration? configuration)
    {
        if (configuration == null)
            return;

        CurrentConfiguration?.Apply(configuration);
    }

    /// <summary>
    /// Writes the name only if it was edited, but always sends the save message and the workspace
    /// name update, even when nothing changed.
    /// </summary>
    [RelayCommand]
    private void UpdateDisplayName()
    {
        if (CurrentItem == null)
            return;

        string propName = nameof(DisplayName);
        if (_UnsavedProperties.Contains(propName))
            ItemCacheManager?.UpdateDisplayName(CurrentItem, DisplayName);


        _UnsavedProperties.Remove(propName);
        HasUnsavedChanges = _UnsavedProperties.Count > 0;

        SaveCurrentConfigurationMessage saveMessage = new();
        _Messenger.Send<SaveCurrentConfigurationMessage>(saveMessage);
        _Messenger.Send<UpdateWorkspaceItemInfoNameMessage>(new UpdateWorkspaceItemInfoNameMessage(CurrentItem));
    }

    /// <summary>
    /// Same as UpdateDisplayName for the priority, without the workspace name message.
    /// </summary>
    [RelayCommand]
    private void UpdateExecutionPriority()
    {
        if (CurrentItem == null)
            return;

        string propName = nameof(ExecutionPriority);
        if (_UnsavedProperties.Contains(propName))
            ItemCacheManager?.UpdateExecutionPriority(CurrentItem, ExecutionPriority);

        _UnsavedProperties.Remove(propName);
        HasUnsavedChanges = _UnsavedProperties.Count > 0;

        SaveCurrentConfigurationMessage saveMessage = new();
        _Messenger.Send(saveMessage);
    }

    /// <summary>
    /// Writes each pending property, sends a single save message and closes the dialog; it does
    /// nothing without an item or without pending edits.
    /// </summary>
    [RelayCommand]
    private void SaveChanges()
    {
        if (CurrentItem == null)
            return;

        if (!HasUnsavedChanges)
            return;

        if (_UnsavedProperties.Contains(nameof(DisplayName)))
            ItemCacheManager?.UpdateDisplayName(CurrentItem, DisplayName);

        if (_UnsavedProperties.Contains(nameof(ExecutionPriority)))
            ItemCacheManager?.UpdateExecutionPriority(CurrentItem, ExecutionPriority);

        HasUnsavedChanges = false;

        SaveCurrentConfigurationMessage saveMessage = new();
        _Messenger.Send(saveMessage);

        CloseDialog();
    }

    /// <summary>
    /// Also used by SaveChanges after saving, so saving ends with InputCancelled as well.
    /// </summary>
    [RelayCommand]
    private void CloseDialog()
    {
        CleanUp();
        CancelInput();
    }

    #endregion

    #region Functions

    /// <summary>
    /// Matches MacroSName first against each stored InstanceId, and only if none matches against
    /// DisplayName; false when there is no item data or no match.
    /// </summary>
    private bool TryFindModelConfigurationInUserStorage(
            IDefinitionConfigurationManager storage,
            [NotNullWhen(true)] out ModelConfiguration? configuration)
    {
        configuration = null;

        MacroItemData? itemData = CurrentItemData;
        if (itemData == null)
            return false;

        string modelName = itemData.MacroSName;
        configuration = storage.ModelConfigurations
            .FirstOrDefault(x => EqualWithoutPrefix(x.InstanceId, modelName));

        configuration ??= storage.ModelConfigurations
            .FirstOrDefault(x => EqualWithoutPrefix(x.DisplayName, modelName));

        return configuration != null;
    }

    /// <summary>
    /// Strips one leading "model_" from each side, with a case-sensitive check, then compares
    /// ignoring case. For example, "model_Pump" and "PUMP" become "Pump" and "PUMP" and are equal,
    /// while "Model_Pump" keeps its prefix and does not match "Pump".
    /// </summary>
    private static bool EqualWithoutPrefix(string modelName1, string modelName2)
    {
        string dotNetPrefix = "model_";
        if (modelName1.StartsWith(dotNetPrefix))
            modelName1 = modelName1[dotNetPrefix.Length..];

        if (modelName2.StartsWith(dotNetPrefix))
            modelName2 = modelName2[dotNetPrefix.Length..];

        return string.Equals(modelName1, modelName2, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Both callers pass the name explicitly; a null name still sets HasUnsavedChanges without
    /// adding an entry.
    /// </summary>
    protected void SetUnsaved([CallerMemberName] string? propertyName = null)
    {
        if (propertyName is not null)
        {
            _UnsavedProperties.Add(propertyName);
        }

        HasUnsavedChanges = true;
    }

    private void SetModelConfiguration()
    {
        // A previously shown model's configuration never remains. Without a definition
        // configuration store the dialog simply shows no stored configuration.
        CurrentConfiguration = null;
        HasConfigurations = false;
        if (_ServiceManager.UserStateService.ConfigurationStorage is not IDefinitionConfigurationManager storage)
            return;

        if (!TryFindModelConfigurationInUserStorage(storage, out ModelConfiguration? configuration))
            return;

        CurrentConfiguration = configuration;
        HasConfigurations = true;
    }

    /// <summary>
    /// If the item's ModelId is not in the resource cache, it returns early, and the template list
    /// and flags keep their previous values.
    /// </summary>
    private void SetConfigurationProperties(IMacroEditorItem item)
    {
        if (!TryGetSimulationModelInfo(item, out SimulationModelInfo? modelInfo))
            return;

        Shared.DTO.ModelConfigurationDto? storableConfig = modelInfo.Configuration;
        // A model without a storable configuration offers no templates.
        if (storableConfig == null)
        {
            HasConfigurations = false;
            HasStorableConfigurations = false;
            AvailableConfigurations.Clear();
            return;
        }

        FetchAvailableConfigurations(modelInfo);
    }

    /// <summary>
    /// Clears the list, then builds a configuration from each template stored under the model's
    /// SimulationModelId, skipping builder results that are null. For example, three templates with
    /// one null result give two entries, and HasStorableConfigurations becomes true.
    /// </summary>
    private void FetchAvailableConfigurations(SimulationModelInfo modelInfo)
    {
        var resourceCache = _ServiceManager.SimulationResourceCache;
        var builderService = _ServiceManager.ModelConfigurationBuilder;

        AvailableConfigurations.Clear();
        Guid modelId = modelInfo.SimulationModelId;
        if (!resourceCache.SimulationModelTemplates.TryGetValue(modelId, out var list))
        {
            HasStorableConfigurations = false;
            return;
        }

        var configs = list
            .Select(x => builderService.CreateModelConfiguration(x))
            .Where(x => x is not null);

        foreach (var config in configs)
        {
            if (config is null)
                continue;

            AvailableConfigurations.Add(config);
        }

        HasStorableConfigurations = AvailableConfigurations.Count > 0;
    }

    /// <summary>
    /// Looks up the item's ModelId in the resource cache's SimulationModels; modelInfo is non-null
    /// only when this returns true.
    /// </summary>
    private bool TryGetSimulationModelInfo(IMacroEditorItem item, [NotNullWhen(true)] out SimulationModelInfo? modelInfo)
    {
        var modelId = item.ModelId;
        var resourceCache = _ServiceManager.SimulationResourceCache;
        return resourceCache.SimulationModels.TryGetValue(modelId, out modelInfo);
    }

    /// <summary>
    /// Runs on any property change of the item data and copies both values. A differing priority
    /// goes through the generated setter, so it is marked unsaved and replaces any value typed in
    /// the dialog.
    /// </summary>
    private void ItemData_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is not MacroItemData data)
            return;

        ExecutionPriority = data.ExecutionPriority;
        ModelId = data.ModelID;
    }

    /// <summary>
    /// With CurrentItem null, every command returns early; the handler is detached only when item
    /// data is still set.
    /// </summary>
    protected void CleanUp()
    {
        CurrentItem = null;
        if (CurrentItemData is not null)
        {
            CurrentItemData.PropertyChanged -= ItemData_PropertyChanged;
            CurrentItemData = null;
        }
    }

    /// <summary>
    /// Raised on close, after save, and when navigation receives an unusable payload.
    /// </summary>
    protected void CancelInput()
    {
        InputCancelled?.Invoke(this, EventArgs.Empty);
    }

    #endregion
}
