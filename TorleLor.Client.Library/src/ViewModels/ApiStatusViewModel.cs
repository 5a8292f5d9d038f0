/*
 * View model for an API status page. It mirrors the API service's heartbeat, status, disabled
 * flag, uptime and issue list into bindable properties, and exposes commands to check, enable and
 * disable the connection and to create a backup. The constructor subscribes to the service's
 * PropertyChanged and StatusChanged events and copies the initial values, and the handlers then
 * push later changes into the bound properties. UpdateIssues rebuilds the issue list, and
 * navigating to the page runs a status check. The backup type choice is held twice, as a container
 * and as an enum, and each property updates the other through its generated change hook.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OneOf.Types;
using SiMon_Common.Attributes;
using SiMon_Common.Extensions;
using SiMon_Common.ReturnValues;
using SiMon_Common.Services.Notifications;
using System.Collections.ObjectModel;
using System.Diagnostics;
using TorleLor.Client.Library.Interfaces.Services;
using TorleLor.Client.Library.Mapper;
using TorleLor.Client.Library.Models;
using TorleLor.Contracts.Clients.Api;
using TorleLor.Shared.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace TorleLor.Client.Library.ViewModels;

public partial class ApiStatusViewModel : SimulationClientBaseViewModel
{
    #region observable

    [ObservableProperty] private bool _IsDisabled;

    [ObservableProperty] private ObservableCollection<ApiIssueContainer> _Issues = new();

    [ObservableProperty] private DateTime _LastHeartbeat;

    [ObservableProperty] private Shared.Enums.ApiStatus _ApiStatus;

    [ObservableProperty] private bool _HasIssues;

    [ObservableProperty] private DateTime _RunningSince;
    
    [ObservableProperty] private ObservableCollection<BackupTypeContainer> _AvailableBackupTypes = new();
    
    [ObservableProperty] private BackupTypeContainer? _SelectedContainer;
    
    [ObservableProperty] private BackupType _SelectedBackupType = BackupType.Native;

    #endregion

    public ApiStatusViewModel(ISimulationApiService apiService, ISettingsService settingsService,
        IClientCommunicationService communicationService) : base(apiService, settingsService, communicationService)
    {
        //wire up events
        ApiService.PropertyChanged += ApiService_PropertyChanged;
        ApiService.StatusChanged += ApiService_StatusChanged;

        //set initial values from apiService
        LastHeartbeat = apiService.LastHeartbeat;
        ApiStatus = apiService.CurrentStatus;
        IsDisabled = apiService.IsDisabled;

        // After construction SelectedContainer stays null, because the field initializer for
        // SelectedBackupType sets the field directly and does not run OnSelectedBackupTypeChanged.
        CreateAvailableBackupTypes();
    }


    public override async void OnNavigation(object payload)
    {
        base.OnNavigation(payload);
        await CheckStatus();
    }


    public override string ViewModelTitle => "Api status";

    [RelayCommand]
    private async Task CheckStatus()
    {
        // When the service is disabled, only a warning is shown and no progress notification is
        // created.
        if (ApiService.IsDisabled)
        {
            //api enabled?
            await ShowWarningAsync("Api is disabled, enable first");
            return;
        }

        var controller = await ShowIndeterminedProgressAsync("Checking api status ..");

        var online = await CheckStatusAndHealth();

        // When the service is unreachable the progress notification is finished as failed and the
        // method returns here.
        if (!online) { controller.SetFinished(false, "Api is not reachable"); return; }

        UpdateIssues();
        
        controller.SetFinished(true, $"Connected to api");
    }

    [RelayCommand]
    private async Task EnableApi()
    {
        if (!ApiService.IsDisabled) return;

        var controller = await ShowIndeterminedProgressAsync("Trying to enable api connection ..");

        var online = await HandleManualApiUpdateRequest();

        // As in CheckStatus, a failed check finishes the progress notification as failed and returns.
        if (!online) { controller.SetFinished(false, "Api connection could not be enabled"); return; }

        UpdateIssues();

        controller.SetFinished(true, "Api connection was successfully enabled");
    }

    private void UpdateIssues()
    {
        // HasIssues comes from the service's health flag, not from whether the issue list is
        // empty.
        HasIssues = !ApiService.IsHealthy;
        
        RunningSince = ApiService.RunningSince;

        // The existing collection is cleared and refilled rather than replaced, so the instance
        // bound by the view stays the same. Issues are added newest first.
        Issues.Clear();
        foreach (var item in ApiService.CurrentIssues.OrderByDescending(x => x.Timestamp))
            Issues.Add(ApiIssueMapper.FromDto(item));
    }

    [RelayCommand]
    private void DisableApi()
    {
        if (ApiService.IsDisabled) return;

        ApiService.DisableApi();
    }

    [RelayCommand]
    private async Task Backup()
    {
        var dialogResult = await Dialogs.SendUserInputRequest("Enter a name for the backup", "Enter name", "Backup");
        // Only the first case of the dialog result carries the backup name. Any other case ends
        // the command without starting a backup.
        if (!dialogResult.TryPickT0(out var backupName, out _)) return;

        // The controller is declared outside the try so the catch block can finish it. If showing
        // the progress notification throws, the controller is still null and nothing is finished.
        ProgressNotificationController? controller = null;
        try
        {
            var e = await ShowIndeterminedProgressAsync("Starting backup");
            controller = e;
            await Task.Delay(500);
            // The backup uses the enum property, which the change hooks keep in step with the
            // selected container.
            var result = await ApiService.Backup.CreateBackup(backupName, SelectedBackupType);
            result.Switch(
                _ => controller.SetFinished(true, "Finished backup"),
                failed => controller.SetFinished(false, "Backup failed")
            );

        }
        catch (Exception e)
        {
           Trace.TraceError(e.ToString()); 
           controller?.SetFinished(false, "Backup failed");
        }
        
    }

    private void ApiService_StatusChanged(object? sender, Shared.Enums.ApiStatus e)
    {
        ApiStatus = e;
        UpdateIssues();
    }

    /// <summary>
    /// Called for change of apiService properties
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ApiService_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        var propertyName = e.PropertyName;
        if (string.IsNullOrWhiteSpace(propertyName)) return;

        // The heartbeat and disabled flag are copied directly. Health and uptime changes both call
        // UpdateIssues, because it refreshes HasIssues and RunningSince together. Any other
        // property name is ignored.
        if (propertyName.Equals(nameof(ApiService.LastHeartbeat)))
            LastHeartbeat = ApiService.LastHeartbeat;
        else if (propertyName.Equals(nameof(ApiService.IsDisabled)))
            IsDisabled = ApiService.IsDisabled;
        else if (propertyName.Equals(nameof(ApiService.IsHealthy)))
            UpdateIssues();
        else if (propertyName.Equals(nameof(ApiService.RunningSince)))
            UpdateIssues();
    }
    
    private void CreateAvailableBackupTypes()
    {
        AvailableBackupTypes.Clear();
        
        AvailableBackupTypes.Add(Create(BackupType.Native));
        AvailableBackupTypes.Add(Create(BackupType.Reduced));
    
        
        static BackupTypeContainer Create(BackupType type)
        {
            // When no display name or description is found, the enum's own name and an empty
            // description are used instead.
            var name = type.GetDisplayName("");
            var description = type.GetDescription("");
        
            return new BackupTypeContainer(type, name ?? type.ToString(), description ?? "");
        }
    }
    
    partial void OnSelectedContainerChanged(BackupTypeContainer? value)
    {
        // A null selection is ignored, so SelectedBackupType keeps its last value.
        if(value is not {} type) return;
        SelectedBackupType = type.Item;
    }
    
    partial void OnSelectedBackupTypeChanged(BackupType value)
    {
        // For example, setting Reduced finds the Reduced container and selects it. That runs
        // OnSelectedContainerChanged, which sets Reduced again. The generated setter skips an
        // unchanged value, so the round trip stops there. A value with no matching container
        // leaves the selection as it is.
        var container = AvailableBackupTypes.FirstOrDefault(x => x.Item == value);
        if(container is null) return;
        SelectedContainer = container;
    }
}
