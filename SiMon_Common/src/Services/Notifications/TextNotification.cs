/*
 * A notification showing text, with an observable flag for displaying its icon.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace SiMon_Common.Services.Notifications;

public partial class TextNotification : Notification
{
    [ObservableProperty]
    private bool _ShowIcon = false;
}
