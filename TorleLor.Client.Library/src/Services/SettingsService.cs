/*
 * Builds and keeps the application's user settings (dialog-hiding flags, info tiles, help file
 * location, API address and port) as observable setting objects, reading each from configuration,
 * a storage service or a local storage service with fallbacks. LoadSettings must run first: it
 * initialises the storage database, then creates each setting once and subscribes a handler that
 * writes changes back and broadcasts a SettingChangedMessage. GetAppSettings groups the loaded
 * settings for display and caches the groups. The help location setting also clears and
 * re-extracts the HTML help files at load time. CleanUp detaches every handler recorded during
 * loading.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Help;
using Microsoft.Extensions.Configuration;

namespace TorleLor.Client.Library.Services;

public partial class SettingsService : ObservableObject, ISettingsService
{
    /// <summary>
    /// Holds the help location, info tiles flag and API values; the three dialog-hiding flags use
    /// the local storage service instead.
    /// </summary>
    private readonly IStorageService _StorageService;
    private readonly ILocalStorageService _LocalStorageService;
    private readonly IConfiguration _Configuration;
    private readonly IMessenger _Messenger;

    /// <summary>
    /// Set at the end of LoadSettings; GetAppSettings loads on demand while this is false.
    /// </summary>
    private bool _SettingsAreLoaded;
    private bool _SettingGroupsHaveBeenCreated;

    /// <summary>
    /// Builds local storage keys for the dialog-hiding flags, e.g. "HideConfirmationWhenDeleting"
    /// becomes "DialogConfirmation_HideConfirmationWhenDeleting".
    /// </summary>
    private const string _DialogConfirmationFormat = "DialogConfirmation_{0}";

    #region Public bool settings

    /// <summary>
    /// The CommunityToolkit generator turns each of these fields into a public property that raises
    /// PropertyChanged; they stay null until LoadSettings fills them.
    /// </summary>
    [ObservableProperty]
    private BoolAppSetting? _HideSaveUnsavedItems;


    [ObservableProperty]
    private BoolAppSetting? _HideShowMoreDetails; //HideShowMoreDetails

    [ObservableProperty]
    private BoolAppSetting? _HideConfirmationWhenDeleting;

    [ObservableProperty]
    private BoolAppSetting? _ShowInfoTiles;

    #endregion

    #region Public string settings

    [ObservableProperty]
    private StringAppSetting? _HelpLocation;

    [ObservableProperty]
    private StringAppSetting? _ApiIp;

    #endregion

    #region Public integer settings

    [ObservableProperty]
    private IntegerAppSetting? _ApiPort;

    #endregion

    #region SetingService Logic

   /// <summary>
   /// Deletes every .html file under the folder and its subfolders, counting only the deletions
   /// that succeeded. Returns false when the folder is missing or enumeration throws, true
   /// otherwise even if some files could not be deleted.
   /// </summary>
   private bool RemoveHelpFiles(string location)
   {
       try
       {
           if (!Directory.Exists(location)) return false;
           var htmlFiles = Directory.GetFiles(location, "*.html",
               searchOption: SearchOption.AllDirectories);
           int counter = 0;
           foreach (var file in htmlFiles)
           {
              var success = TryDeleteFile(file);
              if (success) counter++;
           }
               System.Diagnostics.Trace.TraceInformation($"Removed {counter} help files in: '{location}'");
           return true;
       }
       catch (System.Exception)
       {
           return false;
       }
   }





    /// <summary>
    /// Returns false for a missing file or any exception from the delete, so one locked file does
    /// not stop the loop in RemoveHelpFiles.
    /// </summary>
    private bool TryDeleteFile(string location)
    {
        try
        {
           if (!File.Exists(location)) return false;
           File.Delete(location);
           return true;
        }
        catch (System.Exception)
        {
           return false;
        }
    }

   /// <summary>
   /// Stores the location only after extraction succeeded, so a failed extraction leaves the
   /// previously stored location in place.
   /// </summary>
   private async Task ExtractAndStore(string location)
   {
      var extracted = ExtractHelpFiles(location);
      if (!extracted) return;

      await StoreSetting(location);
   }

   /// <summary>
   /// Any exception from ResourceExtractor is swallowed and reported as false.
   /// </summary>
   private static bool ExtractHelpFiles(string location)
   {
      try
      {
         var extractor = new ResourceExtractor();
         extractor.ExtractTo(location);
         System.Diagnostics.Trace.TraceInformation("Extracted help files to: '" + location + "'");
         return true;
      }
      catch (System.Exception)
      {
         return false;
      }
   }

   private async Task StoreSetting(string location)
   {
       await _StorageService.SetString("HelpLocation", location);
   }

   /// <summary>
   /// Resolves the help folder in priority order: Paths:HelpFiles from configuration, then the
   /// stored value, then the shared default under common application data.
   /// </summary>
   private async Task<string> GetHelpLocation()
   {
       if (TryGetHelpLocationFromAppSettings(out var location)) return location;

       // The sentinel default distinguishes "nothing stored" from a stored path; only a value
       // different from it is used.
       var storedHelpLocation = await _StorageService.GetString("HelpLocation", "some-default-value");
       if (!storedHelpLocation.Equals("some-default-value")) return storedHelpLocation;

       var currentDirectory = GetDefaultHelpPath();
       return currentDirectory;
   }

   /// <summary>
   /// A present but blank value such as "   " assigns location yet returns false, so the caller
   /// falls through to storage.
   /// </summary>
   private bool TryGetHelpLocationFromAppSettings([NotNullWhen(true)] out string? location)
   {
       location = null;
       var helpFilesSection = _Configuration.GetSection("Paths");
       if (helpFilesSection == null) return false;

       var locationValue = helpFilesSection.GetValue<string>("HelpFiles");

       if (locationValue == null) return false;

       location = locationValue;
       return !string.IsNullOrWhiteSpace(location);
   }

   private static string GetDefaultHelpPath()
   {
      string defaultSharedAppDataPath = GetDefaultAppDataPath();
      return Path.Combine(defaultSharedAppDataPath, "help");
   }

   /// <summary>
   /// Falls back to fixed values when a setting is null and passes the pair to
   /// ApiServerSettingsChanged subscribers; nothing is awaited beyond a completed task.
   /// </summary>
   public async Task ReconnectApi()
   {
       string url = ApiIp?.Value ?? "http://192.168.101.70";
       int port = ApiPort?.Value ?? 60161;
       ApiServerSettingsChanged?.Invoke(this, (url, port));
       await Task.CompletedTask;
   }

    #endregion

    #region AppSetting logic

    /// <summary>
    /// Reused list instance: a rebuild clears and refills it, so callers holding the reference see
    /// the new groups.
    /// </summary>
    private readonly List<AppSettingGroup> _SettingGroups = new();
    /// <summary>
    /// Maps each setting to the handler subscribed to it, so CleanUp can unsubscribe exactly those
    /// handlers; Add would throw on a duplicate, which the early returns in the Get methods
    /// prevent.
    /// </summary>
    private readonly Dictionary<AppSetting, PropertyChangedEventHandler> _PropertyChangedHandler = new();

    public SettingsService(IStorageService storageService, IConfiguration configuration, IMessenger messenger, ILocalStorageService localStorageService)
    {
        _LocalStorageService = localStorageService;
        _StorageService = storageService;
        _Configuration = configuration;
        _Messenger = messenger;
    }

    public event EventHandler<(string ip, int port)>? ApiServerSettingsChanged;

    /// <summary>
    /// A non-null ip or port makes that API setting fixed and non-persisting; otherwise it is read
    /// from storage and configuration.
    /// </summary>
    public async Task LoadSettings(string? ip = null, int? port = null)
    {
        // int.MaxValue marks "no port given": port null becomes int.MaxValue and leads to
        // GetApiPortSetting, and an explicit int.MaxValue is treated the same way.
        port ??= int.MaxValue;
        // Must complete before any of the storage reads below.
        await _StorageService.EnsureDbIsInitialised();
        HideSaveUnsavedItems = await GetHideSaveUnsavedItemsSetting();
        HideShowMoreDetails = await GetHideShowDetailsSetting();
        HideConfirmationWhenDeleting = await GetHideConfirmationWhenDeletingSetting();
        ShowInfoTiles = await GetShowInfoTileSetting();
        // Loading this setting also deletes and re-extracts the help files on disk.
        HelpLocation = await GetHelpLocationSetting();
        ApiIp = ip == null ? await GetApiIpSetting() : await GetFixedApiIpSetting(ip);
        ApiPort = port == int.MaxValue ? await GetApiPortSetting() : await GetFixedApiPortSetting(port!.Value);

        _SettingsAreLoaded = true;
    }


    /// <summary>
    /// Ensures settings are loaded, then returns the cached groups unless rebuild is true.
    /// HelpLocation and HideSaveUnsavedItems are loaded but placed in no group.
    /// </summary>
    public async Task<List<AppSettingGroup>> GetAppSettings(bool rebuild = false)
    {
        if (!_SettingsAreLoaded) await LoadSettings();
        if (_SettingGroupsHaveBeenCreated && !rebuild) return _SettingGroups;

        _SettingGroups.Clear();
        // TrimExcess after Clear releases the old capacity before the two groups are added again.
        _SettingGroups.TrimExcess();

        _SettingGroups.Add(CreateGeneralSettingsGroup());
        _SettingGroups.Add(CreateServerSettingsGroup());
        _SettingGroupsHaveBeenCreated = true;

        return _SettingGroups;
    }

    /// <summary>
    /// The null-forgiving operators rely on LoadSettings having run, which GetAppSettings
    /// guarantees.
    /// </summary>
    private AppSettingGroup CreateGeneralSettingsGroup()
    {
        var group = new AppSettingGroup { GroupName = "General settings" };
        group.Settings.Add(ShowInfoTiles!);
        group.Settings.Add(HideConfirmationWhenDeleting!);
        group.Settings.Add(HideShowMoreDetails!);
        return group;
    }

    private AppSettingGroup CreateServerSettingsGroup()
    {
        var group = new AppSettingGroup { GroupName = "Server settings" };
        group.Settings.Add(ApiIp!);
        group.Settings.Add(ApiPort!);
        // The Connect command re-raises ApiServerSettingsChanged with the current IP and port
        // values.
        group.Commands.Add(new AppSettingsCommand{CommandName = "Connect", Command = new AsyncRelayCommand(ReconnectApi)});
        // Both API settings are created with IsChangeable false, so the command row stays hidden
        // unless something later makes one of them changeable.
        group.ShowCommands = ApiIp?.IsChangeable == true || ApiPort?.IsChangeable == true;
        return group;
    }






    /// <summary>
    /// Returns the existing instance if already loaded, so repeated loads neither re-read storage
    /// nor add a second handler. The stored flag defaults to true when no value exists.
    /// </summary>
    private async Task<BoolAppSetting> GetHideShowDetailsSetting()
    {
        if (HideShowMoreDetails != null!) return HideShowMoreDetails;

        var value = await _LocalStorageService.GetStoredBoolSetting(string.Format(_DialogConfirmationFormat, "macroeditor_show_more_details_about_macro_occurences"), true);
        var setting = new BoolAppSetting
        {
            Type = AppSettingType.HideShowMoreDetails, 
            Name = "Hide more occurences dialog",
            Description = "Shows or Hides the dialog informing you about more occurences of a element in the editor",
            Value = value
         };

        // Runs on every PropertyChanged of the setting, not only Value, and each time persists the
        // current Value and then notifies messenger recipients.
        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _LocalStorageService.StoreBoolSetting(string.Format(_DialogConfirmationFormat, "macroeditor_show_more_details_about_macro_occurences"), setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// Same pattern as GetHideShowDetailsSetting, keyed by the editor's dialog ID from
    /// EditorDefaults.
    /// </summary>
    private async Task<BoolAppSetting> GetHideSaveUnsavedItemsSetting()
    {
        if (HideSaveUnsavedItems != null!) return HideSaveUnsavedItems;

        var value = await _LocalStorageService.GetStoredBoolSetting(string.Format(_DialogConfirmationFormat, TorleLor.Editor.EditorDefaults.MacroEditorSaveUnsavedPagePropertiesDialogID), true);
        var setting = new BoolAppSetting
        {
            Type = AppSettingType.HideSaveUnsavedItems,
            Name = "Hide save unsaved confirmation",
            Description = "Shows or Hides the question whether unsaved page properties in the editor are saved",
            Value = value
        };

        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _LocalStorageService.StoreBoolSetting(string.Format(_DialogConfirmationFormat, TorleLor.Editor.EditorDefaults.MacroEditorSaveUnsavedPagePropertiesDialogID), setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// Same pattern, keyed by the literal name of this setting; defaults to true, i.e.
    /// confirmations hidden.
    /// </summary>
    private async Task<BoolAppSetting> GetHideConfirmationWhenDeletingSetting()
    {
        if (HideConfirmationWhenDeleting != null!) return HideConfirmationWhenDeleting;

        var value = await _LocalStorageService.GetStoredBoolSetting(string.Format(_DialogConfirmationFormat, "HideConfirmationWhenDeleting"), true);
        var setting = new BoolAppSetting
        { 
            Type = AppSettingType.HideConfirmationWhenDeleting,
            Name = "Hide editor confirmation",
            Description = "Shows or Hides the confirmation for deleting something in the editor",
            Value = value
        };

        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _LocalStorageService.StoreBoolSetting(string.Format(_DialogConfirmationFormat, "HideConfirmationWhenDeleting"), setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// Uses the main storage service under the plain key "ShowInfoTiles" rather than a dialog
    /// confirmation key.
    /// </summary>
    private async Task<BoolAppSetting> GetShowInfoTileSetting()
    {
        if (ShowInfoTiles != null!) return ShowInfoTiles;

        var value = await _StorageService.GetBool("ShowInfoTiles", true);
        var setting = new BoolAppSetting
        {
            Type = AppSettingType.ShowInfoTiles,
            Name = "Show information tiles", 
            Description = "Shows or hides information tiles across the application",
            Value = value,
        };

        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _StorageService.SetBool("ShowInfoTiles", setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// On first load the resolved folder is wiped of .html files and refilled from the embedded
    /// resources; the result of the removal is not checked.
    /// </summary>
    private async Task<StringAppSetting> GetHelpLocationSetting()
    {
        if (HelpLocation != null!) return HelpLocation;
        var helpLocation = await GetHelpLocation();

        RemoveHelpFiles(helpLocation);
        await ExtractAndStore(helpLocation);

        var setting = new StringAppSetting
        {
            Type = AppSettingType.HelpLocation,
            Name = "Help files", 
            Description = "Location where help files are stored", 
            Value = helpLocation
        };
        // Changing the value extracts into the new folder and stores it; the files in the old
        // folder are left as they are.
        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await ExtractAndStore(setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// The stored value, defaulting to "localhost", is overridden by api:url from configuration
    /// when that key has a value. The override is not written back to storage unless the setting
    /// later changes.
    /// </summary>
    private async Task<StringAppSetting> GetApiIpSetting()
    {
        string storageName = "ApiIp";
        if (ApiIp != null!) return ApiIp;
        var value = await _StorageService.GetString(storageName, "localhost");
        var apiSection = _Configuration.GetSection("api");

        if (apiSection?.GetSection("url") is { } urlSection &&
            urlSection.Value is { } configValue)
        {
            value = configValue;
        }

        var setting = new StringAppSetting
        {
            Type = AppSettingType.ApiIp,
            Name = "Server ip",
            Description = "The ip of the simulation service the client application connects to",
            Value = value,
            IsChangeable = false
        };
        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _StorageService.SetString(storageName, setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// Used when LoadSettings receives an ip: a stored ApiIp still takes precedence, and fixedIp
    /// only serves as the default. No handler is attached, so changes are neither persisted nor
    /// messaged.
    /// </summary>
    private async Task<StringAppSetting> GetFixedApiIpSetting(string fixedIp)
    {
        if (ApiIp != null!) return ApiIp;
        string storageName = "ApiIp";
        var setting = new StringAppSetting
        {
            Type = AppSettingType.ApiIp,
            Name = "Server ip",
            Description = "The ip of the simulation service the client application connects to",
            Value = await _StorageService.GetString(storageName, fixedIp),
            IsChangeable = false
        };
        return setting;
    }

    /// <summary>
    /// Starts from the stored port, then applies api:port from configuration only if it parses as
    /// an integer, e.g. "8080" gives 8080 while a non-numeric value keeps the stored port.
    /// </summary>
    private async Task<IntegerAppSetting> GetApiPortSetting()
    {
        if (ApiPort != null!) return ApiPort;

        string storageName = "ApiPort";
        var port = await _StorageService.GetInt(storageName, 60161);
        var apiSection = _Configuration.GetSection("api");

        if (apiSection?.GetSection("port") is { } portSection &&
            int.TryParse(portSection.Value, out var portValue))
        {
            port = portValue;
        }

        var setting = new IntegerAppSetting
        {
            Type = AppSettingType.ApiPort,
            Name = "Server port", 
            Description = "The port of the simulation service the client application connects to", 
            Value = port,
            IsChangeable = false
        };
        PropertyChangedEventHandler handler = async (sender, e) =>
        {
            await _StorageService.SetInt(storageName, setting.Value);
            _Messenger.Send(new SettingChangedMessage(setting));
        };
        setting.PropertyChanged += handler;
        _PropertyChangedHandler.Add(setting, handler);

        return setting;
    }

    /// <summary>
    /// Uses the passed port directly without reading storage, unlike GetFixedApiIpSetting, and
    /// attaches no handler.
    /// </summary>
    private async Task<IntegerAppSetting> GetFixedApiPortSetting(int fixedPort)
    {
        if (ApiPort != null!) return ApiPort;
        var setting = new IntegerAppSetting
        {
            Type = AppSettingType.ApiPort,
            Name = "Server port", 
            Description = "The port of the simulation service the client application connects to", 
            Value = fixedPort,
            IsChangeable = false
        };
        await Task.CompletedTask;

        return setting;
    }

    /// <summary>
    /// Builds a path under the machine-wide common application data folder, which
    /// GetDefaultHelpPath extends with "help".
    /// </summary>
    private static string GetDefaultAppDataPath()
    {
        var commonApplicationData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        return Path.Combine(commonApplicationData, "EnergyBuilder", "client");
    }

    /// <summary>
    /// Unsubscribes every recorded handler and empties the map; the setting objects themselves
    /// remain assigned to their properties.
    /// </summary>
    public void CleanUp()
    {
        foreach (var (setting, handler) in _PropertyChangedHandler)
        {
            setting.PropertyChanged -= handler;
        }
        _PropertyChangedHandler.Clear();
    }

    #endregion
}
