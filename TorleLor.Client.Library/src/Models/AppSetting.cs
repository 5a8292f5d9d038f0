using CommunityToolkit.Mvvm.ComponentModel;
using TorleLor.Client.Library.Enums;

namespace TorleLor.Client.Library.Models;

/// <summary>
///     Container for an application setting item.
/// </summary>
public class AppSetting : ObservableObject
{
    /// <summary>
    ///     The normalised type of the setting.
    /// </summary>
    public AppSettingType Type { get; init; }
    /// <summary>
    ///     The display name of the setting.
    /// </summary>
    public string Name { get; init; } = string.Empty;
    /// <summary>
    ///     A description of the setting.
    /// </summary>
    public string Description { get; init; } = string.Empty;
    /// <summary>
    ///     Indicates whether the current setting is changeable by the user.
    /// </summary>
    public bool IsChangeable { get; init; } = true;
}
