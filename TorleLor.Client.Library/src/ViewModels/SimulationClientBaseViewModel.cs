/*
 * Shared base for client view models. It holds the API service, the settings service and localised
 * dialogs, taken either directly or from a service manager. On navigation and on each
 * SettingChangedMessage it turns the ShowInfoTiles setting into MainInfoTileVisible. Its protected
 * helpers re-enable a disabled API and query its status. When the API is unhealthy they report a
 * warning, and when it is not online they ask whether to disable automatic API calls. Each helper
 * comes in two forms: one reports through dialogs and the other through a
 * ProgressNotificationController.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SiMon_Common.Interfaces.Services;
using SiMon_Common.Services.Notifications;
using SiMon_Common.ViewModels;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Client.Library.Enums;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Interfaces.ServiceManager;
using TorleLor.Client.Library.Messages;
using TorleLor.Client.Library.Models;
using TorleLor.Shared.Enums;

namespace TorleLor.Client.Library.ViewModels;

public partial class SimulationClientBaseViewModel : BaseCommunicationViewModel, IRecipient<SettingChangedMessage>
{
    public SimulationClientBaseViewModel( ISimulationApiService apiService, ISettingsService settingsService, IClientCommunicationService communicationService ) : base( communicationService )
    {
        LocalisedDialogs = communicationService.LocalisedDialogs;
        ApiService       = apiService;
        Settings         = settingsService;
    }

    public SimulationClientBaseViewModel( IViewModelServiceManager serviceManager ) : base( serviceManager.CommunicationService )
    {
        LocalisedDialogs = serviceManager.CommunicationService.LocalisedDialogs;
        ApiService       = serviceManager.ApiService;
        Settings         = serviceManager.SettingsService;
    }

    #region properties

    protected ILocalisedDialogService      LocalisedDialogs { get; }
    protected ISimulationApiService        ApiService       { get; }
    public    ISettingsService Settings         { get; }

    /// <summary>
    /// The CommunityToolkit generator turns this field into the bindable MainInfoTileVisible
    /// property, so tiles start visible.
    /// </summary>
    [ObservableProperty]
    private bool _MainInfoTileVisible = true;

    #endregion


    #region methods

    public override void OnNavigation( object? payload )
    {
        base.OnNavigation( payload );

        this.ApplySettings();
    }

    /// <summary>
    /// A missing ShowInfoTiles setting counts as true. Only false is pushed to the tile property. A
    /// true value leaves the current visibility unchanged, which is true unless an earlier change
    /// hid it.
    /// </summary>
    protected virtual void ApplySettings()
    {
        var showInfoTile = Settings.ShowInfoTiles?.Value ?? true;

        if ( showInfoTile )
            return;
        
        this.ShowInfoTileSettingChanged( showInfoTile );
    }

    /// <summary>
    /// Re-enables the API first if it is disabled, so a manual request always reaches the status
    /// check. The result comes from CheckStatusAndHealth.
    /// </summary>
    protected async Task<bool> HandleManualApiUpdateRequest()
    {
        if ( ApiService.IsDisabled )
        {
            await ApiService.EnableApi( false, true );
        }

        return await CheckStatusAndHealth();
    }

    protected async Task<bool> HandleManualApiUpdateRequest( ProgressNotificationController progressController )
    {
        if ( ApiService.IsDisabled )
        {
            await ApiService.EnableApi( false, true );
        }

        return await CheckStatusAndHealth( progressController );
    }

    /// <summary>
    /// The outcome is true for Online and Unhealthy, the latter after a warning. Any other status
    /// runs the offline prompt and gives false.
    /// </summary>
    protected async Task<bool> CheckStatusAndHealth( bool forceHeartbeat = false )
    {
        var apiStatus = await ApiService.CheckStatus( forceHeartbeat, true );

        if (apiStatus == ApiStatus.Unhealthy )
        {
            await ApiUnhealthyHandler(); 
            return true;
        }

        if ( apiStatus != ApiStatus.Online )
        {
            await ApiNotOnlineHandler();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Same mapping as the dialog version, but it reports through the given progress notification.
    /// </summary>
    protected async Task<bool> CheckStatusAndHealth( ProgressNotificationController progressController, bool forceHeartbeat = false )
    {
        var apiStatus = await ApiService.CheckStatus( forceHeartbeat, true );

        if ( apiStatus == ApiStatus.Unhealthy )
        {
            await ApiUnhealthyHandler( progressController );
            return true;
        }

        if ( apiStatus != ApiStatus.Online )
        {
            await ApiNotOnlineHandler( progressController );
            return false;
        }

        return true;
    }

    protected async Task ApiUnhealthyHandler()
    {
        await ShowWarningAsync( "It looks like the api is online, but unhealthy. Please check api logs to resolve the issues.", TextNotificationArgs.Headerless );
    }

    /// <summary>
    /// Turns the progress notification into an information message and finishes it with the warning
    /// text. Task.CompletedTask only satisfies the async signature.
    /// </summary>
    protected async Task ApiUnhealthyHandler( ProgressNotificationController progressController )
    {
        progressController.UpdateNotificationType( NotificationType.Information );
        progressController.SetFinished( false, "It looks like the api is online, but unhealthy. Please check api logs to resolve the issues.", updateTimestamp: true );
        await Task.CompletedTask;
    }

    /// <summary>
    /// Yes disables automatic calls, No re-enables them, and Cancel leaves the api state unchanged.
    /// </summary>
    protected async Task ApiNotOnlineHandler()
    {
        var yesNoResult = await ShowYesNoCancelAsync( "It looks like you are offline or the simulation web service is not reachable. Please check your connection and/or connection details and try again. Do you want to disable automatic attempts to call the api?" );

        if ( yesNoResult == QuestionNotificationResult.Positive )
        {
            ApiService.DisableApi();
        }

        else if ( yesNoResult == QuestionNotificationResult.Negative )
        {
            await ApiService.EnableApi( false, true );
        }
    }

    /// <summary>
    /// Finishes the progress notification with the offline text and waits 500 ms before asking the
    /// shorter question. Yes disables automatic calls, No re-enables them, and Cancel changes
    /// nothing. The notification is hidden only after the answer.
    /// </summary>
    protected async Task ApiNotOnlineHandler( ProgressNotificationController progressController )
    {
        progressController.SetFinished( false, "It looks like you are offline or the simulation web service is not reachable. Please check your connection and/or connection details and try again.", updateTimestamp: true );
        await Task.Delay( 500 );

        var yesNoResult = await ShowYesNoCancelAsync( "Do you want to disable automatic attempts to call the api?" );

        if ( yesNoResult == QuestionNotificationResult.Positive )
        {
            ApiService.DisableApi();
        }

        else if ( yesNoResult == QuestionNotificationResult.Negative )
        {
            await ApiService.EnableApi( false, true );
        }

        progressController.StartHidingNotification();
    }

    public void Receive( SettingChangedMessage message )
    {
        // Hands the changed setting to the overridable OnSettingChanged.
        this.OnSettingChanged( message.Setting );
    }

    /// <summary>
    /// Only ShowInfoTiles is handled. A setting of that type that is not a BoolAppSetting is
    /// ignored, and other types fall through untouched, so derived classes can override this to add
    /// cases.
    /// </summary>
    protected virtual void OnSettingChanged( AppSetting setting )
    {
        switch ( setting.Type )
        {
            case AppSettingType.ShowInfoTiles:
                var boolSetting = setting as BoolAppSetting;

                if ( boolSetting == null )
                    break;

                this.ShowInfoTileSettingChanged( boolSetting.Value );
                break;
        }
    }

    /// <summary>
    /// Both ApplySettings and OnSettingChanged end here, so an override changes the reaction in
    /// both paths.
    /// </summary>
    protected virtual void ShowInfoTileSettingChanged( bool showInfoTile )
    {
        this.MainInfoTileVisible = showInfoTile;
    }

    #endregion
}
