/*
 * Handler signature for the settings flyout saving an item.
 */
using TorleLor.Editor.Events.Arguments;

namespace TorleLor.Editor.Events;

public delegate void SettingsFlyoutSaveEventHandler(object sender, SettingsFlyoutSaveEventArgs e);
