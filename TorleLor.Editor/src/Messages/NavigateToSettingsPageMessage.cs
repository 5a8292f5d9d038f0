using CommunityToolkit.Mvvm.Messaging.Messages;
using TorleLor.Editor.Enums;

namespace TorleLor.Editor.Messages;

/// <summary>
/// The message for navigating to the given <see cref="WorkspaceSetting"/>
/// </summary>
public class NavigateToSettingsPageMessage
{
    /// <summary>
    /// The target setting to navigate the user to
    /// </summary>
    public WorkspaceSetting Setting { get; }

    /// <summary>
    /// Instantiates the message using the given <paramref name="setting"/>
    /// </summary>
    /// <param name="setting">The <see cref="WorkspaceSetting"/></param>
    public NavigateToSettingsPageMessage(WorkspaceSetting setting)
    {
        // The setting is fixed when the message is built; Setting has no setter, so every receiver
        // of the same message sees the same target.
        Setting = setting;
    }
}
