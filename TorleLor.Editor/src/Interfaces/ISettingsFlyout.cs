/*
 * Savable settings flyout with clean-up that raises ItemSaved.
 */
using SiMon_Classes;
using TorleLor.Editor.Events;

namespace TorleLor.Editor.Interfaces;

public interface ISettingsFlyout : ISavable, ICleanUp
{
    event SettingsFlyoutSaveEventHandler? ItemSaved;
}
