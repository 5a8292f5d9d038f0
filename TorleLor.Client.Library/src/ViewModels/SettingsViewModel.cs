/*
 * Loads the stored settings and rebuilds the grouped settings list shown on the settings screen
 * each time the view is navigated to. Loading happens before the base navigation, so the base
 * class applies freshly loaded values. The bound collection is then emptied and refilled from the
 * settings service.
 */
using System.Collections.ObjectModel;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;

namespace TorleLor.Client.Library.ViewModels;

public class SettingsViewModel : SimulationClientBaseViewModel
{
    public SettingsViewModel( ISimulationApiService           apiService,
                              ISettingsService                settingsService,
                              IClientCommunicationService     communicationService ) : base( apiService,
                                                                                             settingsService,
                                                                                             communicationService )
    {
        // The same instance is also passed to the base class as Settings, so both names refer to
        // one service.
        SettingsService = settingsService;

        AppSettingGroups = new ObservableCollection<AppSettingGroup>( );
    }

    #region public properties

    public override string ViewModelTitle => "Settings";

    public ISettingsService SettingsService { get; }

    public ObservableCollection<AppSettingGroup> AppSettingGroups { get; }

    #endregion

    #region methods

    public override async void OnNavigation( object? payload )
    {
        // Runs first because base.OnNavigation reads Settings.ShowInfoTiles through ApplySettings.
        await SettingsService.LoadSettings( ) ;

        base.OnNavigation( payload );

        // Clearing before refilling keeps repeated navigations from duplicating groups. The list
        // stays empty while GetAppSettings is awaited.
        AppSettingGroups.Clear( );

        List<AppSettingGroup> settingGroups = await SettingsService.GetAppSettings( ) ;

        foreach ( AppSettingGroup settingGroup in settingGroups )
        {
            AppSettingGroups.Add( settingGroup );
        }
    }

    #endregion
}
