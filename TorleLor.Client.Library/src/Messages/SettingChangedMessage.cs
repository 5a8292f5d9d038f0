using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Messages;

/// <summary>
/// Message that gets sent if a app setting has been changed through ui
/// </summary>
/// <param name="Setting">The setting that has been changed</param>
public record SettingChangedMessage(AppSetting Setting)
{
}
