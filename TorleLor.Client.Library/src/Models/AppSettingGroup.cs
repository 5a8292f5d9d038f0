using CommunityToolkit.Mvvm.Input;

namespace TorleLor.Client.Library.Models;

/// <summary>
/// Represents column for displaying grouped app settings. 
/// </summary>
public class AppSettingGroup
{
    /// <summary>
    /// The name of the settings group.
    /// </summary>
    public string GroupName { get; set; }= string.Empty;
    /// <summary>
    /// The settings within this settings group.
    /// </summary>
    public List<AppSetting> Settings { get; set; } = [];
    /// <summary>
    /// List of possible commands to take for the current settings group.
    /// </summary>
    public List<AppSettingsCommand> Commands { get; set; } = [];
    /// <summary>
    /// Indicates whether commands should be shown for the current group.
    /// </summary>
    public bool ShowCommands { get; set; }
}
