/*
 * Shows a data configuration item's SName, display name and model id as observable properties and
 * lets the user save a changed display name. The model id follows the item's data through a
 * PropertyChanged subscription. Editing the display name marks it unsaved in the base class.
 * Saving writes the name through the cache manager, clears the unsaved flag, reports the saved
 * item, then sends a message asking for the whole configuration to be saved. CleanUp detaches the
 * subscription and drops the item reference.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Classes;
using SiMon_Common.Interfaces.Services;
using TorleLor.Editor.Controls.Base;
using TorleLor.Editor.Controls.Workspace;
using TorleLor.Editor.Messages;
using TorleLor.Editor.Models;
using TorleLor.Editor.Services;
using TorleLor.Editor.Windows;
using TorleLor.Shared;
using System.Windows;
using System.Windows.Input;

namespace TorleLor.Editor.Controls.Information;

/// <summary>
/// Interaction logic for DataKonfigItemSettings.xaml
/// </summary>
public partial class DataKonfigItemSettings : EditorItemSettingsBase
{
    private readonly DataKonfigItemData _ItemData;

    private readonly clsCacheBase _SiMonCache;

    private readonly EditorItemCacheManagerWpf _ItemCacheManager;
    private readonly IBasicDialogService _DialogService;
    private readonly IMessenger _Messenger;

    [ObservableProperty]
    private clsDataKonfig? _UsedDataKonfig;

    [ObservableProperty]
    private string _SName = "";
    [ObservableProperty]
    private string _DisplayName = "";
    [ObservableProperty]
    private Guid _ModelId;

    public DataKonfigItemSettings(
        clsCacheBase simonCache,
        EditorItemCacheManagerWpf itemCacheManager,
        IBasicDialogService dialogService,
        DataKonfigItem item)
    {
        InitializeComponent();

        _SiMonCache = simonCache;
        _ItemCacheManager = itemCacheManager;
        _Item = item;
        _DialogService = dialogService;
        _Messenger = dialogService.GetMessenger();

        // An item without data throws ArgumentException here, so _ItemData is never null once
        // construction succeeds.
        if (item.Data is not { } itemData)
        {
            throw new ArgumentException($"Data of item {item} was null");
        }

        _ItemData = itemData;

        UsedDataKonfig = item.UsedDataKonfig;
        
        SName = _ItemData.DataKonfigSName ?? "";
        // Writing the backing field through SetProperty raises the change notification but skips
        // the generated OnDisplayNameChanged hook, so loading the initial name does not mark it
        // unsaved.
        SetProperty(ref _DisplayName, item.DisplayName ?? "", nameof(DisplayName));
        ModelId = item.ModelId;
        
        // This subscription lives until CleanUp removes it.
        _ItemData.PropertyChanged += ItemData_PropertyChanged;
    }
    
    private void ItemData_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        // Whichever property changed, only ModelID is copied, so SName and the display name stay
        // as loaded.
        if (sender is not DataKonfigItemData item) return;

        ModelId = item.ModelID;
    }

    public override void CleanUp()
    {
        _Item = null;

        if (_ItemData is {} data)
        {
            data.PropertyChanged -= ItemData_PropertyChanged;
        }
    }

    /// <summary>
    /// Every display name edit after construction goes through the generated setter and lands here.
    /// </summary>
    partial void OnDisplayNameChanged(string value) => SetUnsaved(nameof(DisplayName));

    private void SaveChanges_Button_Click(object sender, RoutedEventArgs e)
    {
        if (_Item is not {} item) return;
        if (!HasUnsavedChanges)
        {
            RaiseToastMessage("No changes to save");
            return;
        }

        // The display name is the only property written back, and only when it was edited since
        // the last save.
        if (_UnsavedProperties.Contains(nameof(DisplayName)))
            _ItemCacheManager.UpdateDisplayName(item, DisplayName);

        // The flag is cleared before the save request goes out, so a second click reports that
        // there is nothing to save.
        HasUnsavedChanges = false;
        OnItemSaved(item);

        var saveRequest = new SaveCurrentConfigurationMessage();
        ControlMessenger.Send(saveRequest);


    }
    

    #region

    private void CloseFlyout_Button_Click(object sender, RoutedEventArgs e)
    {
        RaiseCloseRequest();
    }

    private void UpdateValue_Button_Click(object sender, RoutedEventArgs e)
    {

    }

    private void UpdateValue_TextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {

    }
    
    #endregion
}
