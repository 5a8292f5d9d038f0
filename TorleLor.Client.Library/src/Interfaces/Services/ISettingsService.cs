/*
 * Declares app settings as typed setting properties, with property change notices and a separate
 * event that carries the API address as an ip and port pair.
 */
using System.ComponentModel;
using TorleLor.Client.Library.Models;

namespace TorleLor.Client.Library.Interfaces.Services;

public interface ISettingsService : INotifyPropertyChanged
{
    event EventHandler<(string ip, int port)> ApiServerSettingsChanged;
    BoolAppSetting ShowInfoTiles { get; set; }
    StringAppSetting HelpLocation { get; set; }
    StringAppSetting ApiIp { get; set; }
    IntegerAppSetting ApiPort { get; set; }

    void CleanUp();
    Task<List<AppSettingGroup>> GetAppSettings(bool rebuild = false);
    /// <summary>
    /// The port parameter defaults to int.MaxValue, not null.
    /// </summary>
    Task LoadSettings(string? ip = null, int? port = int.MaxValue);
}
